/*
 * Loading screen that waits for GameClock.ServerDataSuccess to publish true, then animates its bar
 * and a second image for 1.5 s before switching to MainUI. The first launch logs an analytics
 * event and sets FirstEnter, and later launches show a splash ad.
 */
using System;
using DG.Tweening;
using Tool.Utils;
using static Tool.Utils.Time.GameClock2;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class LoadingUI : UIBase
{
    public Text txtPro;
    public Image imgPro, imgPro2;

    private void Start()
    {
        imgPro.fillAmount = 0;
        GameClock.ServerDataSuccess.Subscribe(a =>
        {
            if (a)
            {
                float pro = 0;
                // pro goes from 0 to 1 linearly, and the text shows two decimals, e.g. 0.5 as
                // 50.00%.
                DOTween.To(() => pro, x => pro = x, 1, 1.5f).SetEase(Ease.Linear).OnUpdate(() =>
                {
                    imgPro.fillAmount = pro;
                    txtPro.text = "努力加载中:" + (pro * 100).ToString("f2") + "%";
                });
                // The switch to MainUI waits on this tween, not on the progress tween.
                imgPro2.rectTransform.DOLocalMoveX(300, 1.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    UIManager.Instance.Show<MainUI>("", UIType.Normal);
                    UIManager.Instance.Hide<LoadingUI>();
                });
            }
        });
        
        if(GameData.Instance.FirstEnter==0)
        {
            UmengDisMgr.Instance.CountOnPeoples("FirstEnterLoading", null);
            GameData.Instance.FirstEnter = 1;
        }
        else
        {
            AdControl.Instance.ShowSplash();
        }
    }
}
