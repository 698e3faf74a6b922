/*
 * A tutorial overlay that highlights a target through GuideView and animates a pointing finger
 * with an effect behind it. The finger's own Canvas overrides sorting with order 20 on the UI
 * layer, so it can draw above other canvases. StartFingerAnim and CloseFingerAnim share one tween,
 * which is killed before each restart, on close and on destroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIGuidePanel : UIBase
{
    public GuideView guideView;
    public Image finger;
    public Tween tween;
    public RectTransform defultRect;
    public Text txtStr;
    public GameObject clickGoOn;
    public GameObject hintObj;
    [HideInInspector]
    public Vector3 posy;
    public GameObject effet;

    public override void Awake()
    {
        base.Awake();
        // The true argument also finds a GuideView that starts inactive.
        guideView = transform.GetComponentInChildren<GuideView>(true);
        posy = hintObj.transform.localPosition;
    }
    void Start()
    {
        var canvas = finger.gameObject.GetComponent<Canvas>();
        canvas.overrideSorting = true;
        canvas.sortingLayerName = "UI";
        canvas.sortingOrder = 20;
    }

    public void ShowGuideView(RectTransform rect)
    {
        guideView.gameObject.SetActive(true);
        guideView.SetTargetRect(rect);
    }
    public void ShowGuideView2(RectTransform rect)
    {
        guideView.gameObject.SetActive(true);
        guideView.SetTargetRect(rect);
        guideView.SetAllTransparency();
    }

    public void CloseGuideView()
    {
        guideView.gameObject.SetActive(false);
    }

    public void StartFingerAnim(Transform transform, Vector3 offset = new Vector3())
    {
        StartFingerAnim(transform.position, offset);
    }

    public void StartFingerAnim(Vector3 pos,Vector3 offset = new Vector3())
    {
        finger.gameObject.SetActive(true);
        effet.SetActive(true);
        effet.transform.position = pos;
        finger.transform.position = pos + offset;
        if (tween != null)
        {
            tween.Kill();
        }
        // Loops forever, moving 0.2 right and 0.2 down over 0.5 seconds and back. Killing the old
        // tween first keeps two loops from moving the finger at once.
        tween = finger.transform.DOMove(finger.transform.position + new Vector3(0.2f, -0.2f), 0.5f).SetLoops(-1, LoopType.Yoyo);
    }

    public void CloseFingerAnim()
    {
        // When the finger is already hidden, the effect and tween are left as they are.
        if (!finger.gameObject.activeSelf)
        {
            return;
        }
        finger.gameObject.SetActive(false);
        effet.SetActive(false);
        if (tween != null)
        {
            tween.Kill();
        }
    }

    public void SetText(string str)
    {
        txtStr.text = str;
    }

    public override void Show()
    {
        base.Show();
    }

    private void OnDestroy()
    {
        if (tween != null)
        {
            tween.Kill();
        }
    }

    public override void Hide()
    {
        base.Hide();
        CloseFingerAnim();
    }
}
