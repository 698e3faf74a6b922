/*
 * Shows the first-launch popup with the number of right answers needed and logs that it appeared.
 * On close it hides itself, then runs the callback stored by OnShow.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class NewGuide1UI : UIBase
{
    public Button btnClose;
    public Text txtNum;
    Action close;

    void Start()
    {
        btnClose.onClick.AddListener(OnClose);
        txtNum.text = string.Format("答对<size=100><color=#ff713f>{0}</color></size>道题", GameData.Instance.newAnswer.ToString());
        UmengDisMgr.Instance.CountOnPeoples("newer_guide", "显示开始赚钱弹窗");
    }

    void OnClose()
    {
        UIManager.Instance.Hide<NewGuide1UI>();
        close?.Invoke();
    }

    public void OnShow(Action cl)
    {
        close = cl;
    }
}
