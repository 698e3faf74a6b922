/*
 * Panel for a limited daily reward that is paid out through a rewarded ad. Show refreshes the
 * counters and shows a banner. Each accepted ad spends one of WealthGodTimes and opens an
 * AcquisitionRedUI popup with a freshly computed video reward. Hide removes the banner and may
 * first show an interstitial.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class WealthGodUI : UIBase
{
    public Button btnOpen;
    public Button btnClose;
    public Text txtLucky;
    public Text txtSurplus;

    void Start()
    {
        btnOpen.onClick.AddListener(OnOpen);
        btnClose.onClick.AddListener(OnClose);
    }

    void OnClose()
    {
        UIManager.Instance.Hide<WealthGodUI>();
    }

    void OnOpen()
    {
        // With no attempts left, no ad is requested and only a message that today's attempts are
        // used up is shown.
        if (GameData.Instance.WealthGodTimes > 0)
        {
            Util.Singleton<AdControl>.Instance.ShowRwAd("csd_video", () =>
           {
               // The count is spent only inside the ad callback, so an ad that never completes
               // costs nothing.
               GameData.Instance.WealthGodTimes--;
               float reward = GameData.Instance.GetVideoReward();
               UIManager.Instance.ShowPopUp<AcquisitionRedUI>("").OnOpen(reward, true);
               UpdateUI();
               UmengDisMgr.Instance.CountOnNumber("csd_get");
           });


            return;
        }

        GameManager.instance.ShowText("今日剩余次数已用尽，请明日再来!");
    }

    public override void Show()
    {
        base.Show();
        UpdateUI();
        UmengDisMgr.Instance.CountOnNumber("csd_show");
        Util.Singleton<AdControl>.Instance.ShowBanner();
    }

    public override void Hide()
    {
        base.Hide();
        if (MainGame.m_this.HaveIntAd("csd_half"))
        {
            Util.Singleton<AdControl>.Instance.ShowIntAd("csd_half");
        }
        Util.Singleton<AdControl>.Instance.HideBanner();
    }

    void UpdateUI()
    {
        int answer = GameData.Instance.DayHaveAnswer;
        string tips = "";
        // The count shown is capped at 99 and gets a limit note; for example, 120 correct answers
        // display as 99 with the note.
        if (answer > 99)
        {
            answer = 99;
            tips = "(今日已达上限)";
        }

        txtLucky.text = string.Format("今日答对次数:<color=#e83a45>{0}</color>{1}", answer, tips);
        txtSurplus.text = string.Format("今日剩余次数:<color=#e83a45>{0}</color>", GameData.Instance.WealthGodTimes);

    }
}
