using UnityEngine;

/// <summary>
/// Base of every panel. UIManager calls Show when it opens the panel and Hide when it closes it.
/// </summary>
public class UIBase : MonoBehaviour
{
    public virtual void Awake()
    {
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }

    public virtual void Refresh()
    {
    }
}
