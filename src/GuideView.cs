/*
 * Tutorial overlay that darkens the screen except for a hole drawn by a shader material, with a
 * blinking frame around it. SetTargetRect places both on a target and stores it so clicks inside
 * it pass through.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class GuideView : MonoBehaviour, ICanvasRaycastFilter
{
    public Image im;
    public RectTransform rect;
    public Image flash;
    public void Awake()
    {
        im = GetComponent<Image>();
        flash.DOColor(new Color(1,1,1,0), 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void SetPos(Vector2 center)
    {
        im.material.SetVector("_Center", center);
        flash.transform.localPosition = new Vector2(center.x, center.y);
    }

    public void SetSize(Vector2 size)
    {
        im.material.SetVector("_RectangleSize", new Vector4(Screen.width, Screen.height, 0, 0));

        // Shrinks the hole from full screen to half extents over 0.5 s, ignoring timeScale; a
        // 200x100 target ends at 100, 50 with a 234x134 frame.
        im.material.DOVector(new Vector4(size.x / 2f, size.y / 2f, 0, 0), "_RectangleSize", 0.5f).SetUpdate(true);
        flash.rectTransform.sizeDelta = new Vector2(size.x+34, size.y+34);
    }

    public void SetTargetRect(RectTransform rect)
    {
        this.rect = rect;
        SetPos(GameManager.instance.WorldToUGUI(rect.transform.position));
        SetSize(rect.sizeDelta);
    }

    public void SetAllTransparency()
    {
        im.color = new Color(0, 0, 0, 0f);
    }

    public void SetDefultTransparency()
    {
        im.color = new Color(0, 0, 0, 120 / 255f);
    }

    public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
    {
        if (null == rect)
            return true;
        // Blocks clicks everywhere except inside the target; with no target every click is
        // blocked.
        return !RectTransformUtility.RectangleContainsScreenPoint(rect, sp, eventCamera);
    }
}
