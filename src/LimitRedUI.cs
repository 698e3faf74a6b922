/*
 * Reward popup whose bar shows GameData.GetReturnCash() as a share of 0.3. Showing it plays a
 * sound, logs a show event and displays a banner, and hiding it removes the banner. The open
 * button plays a rewarded ad and on completion shows AcquisitionRedUI with the video reward, calls
 * Waiting on the MainUI given to Open, and closes; the lucky button opens LuckyUI only when a draw
 * is available.
 */
using DG.Tweening;
using Tool.Utils.Time;
using UnityEngine;
using UnityEngine.UI;

public class LimitRedUI : UIBase
{
    public Button btnClose;
    public Button btnLucky;
    public Button btnOpen;

    public Text txtPro;
    public Text txtTime;
    public Image imgPro;

    private Tweener twen;

    private void Start()
    {
        btnClose.onClick.AddListener(OnClose);
        btnLucky.onClick.AddListener(OnLucky);
        btnOpen.onClick.AddListener(OnOpen);
    }
    public override void Show()
    {
        base.Show();
        // For 0.15 the bar reads 0.5 and the text 50%; values of 0.3 or more give a full bar.
        var p = GameData.Instance.GetReturnCash() / 0.3f;
        if (p > 1)
        {
            p = 1;
        }

        imgPro.fillAmount = p;
        txtPro.text = $"{(p*100).ToString("f0")}%";

        AudioController.Play("Hongbao");
        UmengDisMgr.Instance.CountOnNumber("xs_hb_show");
        AdControl.Instance.ShowBanner();
    }
    public override void Hide()
    {
        base.Hide();
        AdControl.Instance.HideBanner();
    }

    private void OnOpen()
    {
        AdControl.Instance.ShowRwAd("xs_hb_video", () =>
        {
            var m = GameData.Instance.GetVideoReward();
            UIManager.Instance.ShowPopUp<AcquisitionRedUI>("").OnOpen(m, true);
            mui.Waiting();
            OnClose();
            UmengDisMgr.Instance.CountOnNumber("xs_hb_get");
        });
    }

    private MainUI mui;
    /// <summary>
    /// Must be called before the rewarded ad completes, since the reward callback calls Waiting on
    /// the stored MainUI.
    /// </summary>
    public void Open(MainUI ui)
    {
        mui = ui;
    }
    private void OnLucky()
    {
        if (GameData.Instance.isCanLucky == false)
        {
            GameManager.instance.ShowText("暂无抽奖机会，继续答题可获得抽奖提现机会");
            return;
        }
        UIManager.Instance.ShowPopUp<LuckyUI>("");
    }

    private void OnClose()
    {
        UIManager.Instance.Hide<LimitRedUI>();
    }
}
