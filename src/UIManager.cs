using System;
using System.Collections.Generic;
using UnityEngine;

public enum UIType
{
    Normal,
    PopUp
}

/// <summary>
/// Loads each panel's view once under the UI root, reuses it, and shows and hides it. Full-screen
/// panels sit at the bottom; pop-ups are brought to the top when shown.
/// </summary>
public class UIManager : Util.Singleton<UIManager>
{
    private GameObject mRoot;
    private readonly Dictionary<Type, UIBase> panels = new Dictionary<Type, UIBase>();
    private readonly Dictionary<Type, UIType> panelTypes = new Dictionary<Type, UIType>();

    /// <summary>
    /// The UI canvas, 720x1280, created at first use.
    /// </summary>
    public GameObject root
    {
        get
        {
            if (mRoot == null)
            {
                mRoot = new GameObject("UI", typeof(RectTransform), typeof(Canvas));
                mRoot.GetComponent<RectTransform>().sizeDelta = new Vector2(720, 1280);
                UnityEngine.Object.DontDestroyOnLoad(mRoot);
            }
            return mRoot;
        }
    }

    public T ShowPopUp<T>() where T : UIBase
    {
        return ShowPopUp<T>("");
    }

    public T ShowPopUp<T>(string path) where T : UIBase
    {
        return Show<T>(path, UIType.PopUp);
    }

    /// <summary>
    /// An empty path loads the view "UI/" + the panel's class name.
    /// </summary>
    public T Show<T>(string path, UIType type) where T : UIBase
    {
        if (!panels.TryGetValue(typeof(T), out var panel))
        {
            var view = Resources.Load<GameObject>(path == "" ? "UI/" + typeof(T).Name : path);
            panel = UnityEngine.Object.Instantiate(view, root.transform).GetComponent<T>();
            panels[typeof(T)] = panel;
            panelTypes[typeof(T)] = type;
        }
        if (type == UIType.Normal)
        {
            panel.transform.SetAsFirstSibling();
        }
        else
        {
            panel.transform.SetAsLastSibling();
        }
        panel.Show();
        return (T)panel;
    }

    public void Hide<T>() where T : UIBase
    {
        if (panels.TryGetValue(typeof(T), out var panel) && panel.gameObject.activeSelf)
        {
            panel.Hide();
        }
    }

    public void HideAllPopUp()
    {
        foreach (var pair in panels)
        {
            if (panelTypes[pair.Key] == UIType.PopUp && pair.Value.gameObject.activeSelf)
            {
                pair.Value.Hide();
            }
        }
    }
}
