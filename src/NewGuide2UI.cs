/*
 * Shows the current balance in the new-player popup and logs that it appeared; closing it hides
 * the popup and opens the withdrawal popup.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class NewGuide2UI : UIBase
{
    public Button btnClose;
    public Text txtRmb;

    private void Start()
    {
        btnClose.onClick.AddListener(OnClose);
        txtRmb.text = string.Format("当前账号余额：<color=#ff782f>{0}元</color>", GameData.Instance.RMB.ToString("f2"));
        UmengDisMgr.Instance.CountOnPeoples("newer_guide","显示新人提现弹窗");
    }

    void OnClose()
    {
        UIManager.Instance.Hide<NewGuide2UI>();
        UIManager.Instance.ShowPopUp<WithdrawUI>();
    }
}
