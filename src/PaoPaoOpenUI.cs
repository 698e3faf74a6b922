/*
 * Red-packet popup that offers a rewarded video for a cash reward or a jump to the lottery. OnShow
 * stores the result callback and the ad key, and the key also selects which show and get events
 * are logged. Show fills the progress bar and starts the sound and the banner, and Hide removes
 * the banner.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class PaoPaoOpenUI : UIBase
{
    public Button btnOpen,btnClose,btnLucky;
    public Image imgPro;
    public Text txtPro;
    Action<bool> cb;
    string key;
    void Start()
    {
        btnLucky.onClick.AddListener(OnLucky);
        btnOpen.onClick.AddListener(OnOpen);
        btnClose.onClick.AddListener(OnClose);
    }

    void OnClose()
    {
		UIManager.Instance.Hide<PaoPaoOpenUI>();
	}

    void OnOpen()
    {
        // When the ad completes, the video reward is shown in AcquisitionRedUI, this popup closes,
        // and cb receives true.
        AdControl.Instance.ShowRwAd(key, () =>
        {
            float value = GameData.Instance.GetVideoReward();
            UIManager.Instance.ShowPopUp<AcquisitionRedUI>().OnOpen(value, true);
            OnClose();
            cb?.Invoke(true);
            if (key == "bubble_hb_video")
            {
                UmengDisMgr.Instance.CountOnNumber("bubble_hb_get",null);
            }
            if (key == "game_awaken_video")
            {
                UmengDisMgr.Instance.CountOnNumber("awaken_hb_get", null);
            }
        },null,null);
    }

    void OnLucky()
    {
        if (!GameData.Instance.isCanLucky)
        {
            GameManager.instance.ShowText("暂无抽奖机会，继续答题可获得抽奖提现机会");
            return;
        }
        UIManager.Instance.ShowPopUp<LuckyUI>();
        OnClose();
    }

    public void OnShow(Action<bool> b,string k)
    {
        cb = b;
        key = k;
        if (k == "bubble_hb_video")
        {
            UmengDisMgr.Instance.CountOnNumber("bubble_hb_show", null);
        }
        if (k == "game_awaken_video")
        {
            UmengDisMgr.Instance.CountOnNumber("awaken_hb_show", null);
        }
        AdControl.Instance.HideMessageAd();
    }

	public override void Show()
	{
        base.Show();
        // Return cash as a share of 0.3, capped at 1: 0.15 gives 50% and 0.45 gives 100%.
        float value = GameData.Instance.GetReturnCash()/0.3f;
        if (value>1)
        {
            value = 1;
        }
        imgPro.fillAmount = value;
        txtPro.text = string.Format("{0}%", (value*100).ToString("f0"));

        AudioController.Play("Hongbao");
        AdControl.Instance.ShowBanner();
    }

    public override void Hide()
    {
        base.Hide();
        AdControl.Instance.HideBanner();
    }
}
