/*
 * Popup that shows a cash reward and an optional piggy-bank bonus, then credits them when the
 * player collects or opens the lucky draw. OnOpen must run before the popup is used, since it
 * stores the reward and decides whether the piggy-bank part is shown. Show fills a progress bar
 * after half a second and shows a message ad; Hide clears the bonus state and removes the ad.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class AcquisitionRedUI : UIBase
{
    public Button btnGet;
    public Button btnLucky;
    public Image imgPro;
    public Image imgPig;
    public Text txtPro;
    public Text txtAdd;
    public Text txtPigAdd;

    private float reward;
    private int pigadd;


    void Start()
    {
        btnLucky.onClick.AddListener(OnLucky);
        btnGet.onClick.AddListener(OnGet);
    }

    void OnGet()
    {
        // Setting false then true makes observers see a change even when the flag was already
        // true.
        GameData.Instance.NeedShowRed.Value = false;
        GameData.Instance.NeedShowRed.Value = true;
        GameData.Instance.RMB += reward;
        // The bonus is granted only while the pig image is active, which OnOpen sets and Hide
        // clears.
        if (imgPig.gameObject.activeSelf)
        {
            GameData.Instance.NeedShowPig.Value = false;
            GameData.Instance.NeedShowPig.Value = true;
            PiggyBankData.Instance.UpdatePiggyBank(pigadd);
        }

        UIManager.Instance.Hide<AcquisitionRedUI>();
    }

    void OnLucky()
    {
        if (!GameData.Instance.isCanLucky)
        {
            GameManager.instance.ShowText("暂无抽奖机会，继续答题可获得抽奖提现机会");
        }
        else
        {
            UIManager.Instance.ShowPopUp<LuckyUI>();
            // Collects the reward and closes this popup after the lucky popup has been opened.
            OnGet();
        }
    }


    public override void Show()
    {
        base.Show();
        Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
        {
            // Progress is cash over 0.3, capped at 1; for example 0.15 gives 0.5, shown as "50%".
            float per = GameData.Instance.GetReturnCash() / 0.3f;
            if (per > 1) per = 1;
            imgPro.fillAmount = per;
            txtPro.text = $"{(per * 100f):f0}%";
            AudioController.Play("Congratulation");
        });
        ShowMsg();
    }

    public override void Hide()
    {
        base.Hide();
        imgPig.gameObject.SetActive(false);
        HintMsg();
    }

    public void OnOpen(float rewar, bool isPig)
    {
        reward = rewar;
        txtAdd.text = $"+{reward:f2}<size=43>元</size>";
        if (isPig)
        {
            imgPig.gameObject.SetActive(true);
            pigadd = PiggyBankData.Instance.GetPigIcon();
            txtPigAdd.text = "+" + pigadd;
        }
        else
        {
            imgPig.gameObject.SetActive(false);
        }
    }

    public void ShowMsg()
    {
        AdControl.Instance.ShowMessageAd("msg", 0, 0);
        AdControl.Instance.HideBanner();
    }

    void HintMsg()
    {
        AdControl.Instance.HideMessageAd();
    }
}
