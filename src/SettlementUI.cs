/*
 * The result panel shown after a question is answered. OnOpen, or OnNew for a first-time player,
 * sets the per-answer reward, chooses the right or wrong view and hides both Next buttons for 2
 * seconds. After that, the buttons either pay the reward and move on, or go through a rewarded
 * video first. Show and Hide add and remove a message ad. nextTimes keeps counting Next presses
 * across openings and is reset only in the two video callbacks, so the video requirement builds up
 * over several results.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SettlementUI : UIBase
{
    public Text txtRmb;
    public Text txtAdd;
    public Text txtNeed;
    public Text txtNeed2;

    public Button btnWD;
    public Button btnMore;
    public Button btnNext;
    public Button btnNext2;
    public Button btnRevive;
    public Button btnMoreNew;
    public GameObject right;
    public GameObject wrong;

    private int nextTimes;
    private int reviveTimes;

    /// <summary>
    /// Read at each Next press, as the settings come 4 s after launch. inv[0] is the answered-question
    /// count from which Next presses are counted. inv[1] is how many counted presses pay directly
    /// before a video is required.
    /// </summary>
    private int[] inv;

    float defultReward = 15f;

    void Start()
    {
        btnMore.onClick.AddListener(OnMore);
        btnWD.onClick.AddListener(OnWD);
        btnNext.onClick.AddListener(OnNext);
        btnNext2.onClick.AddListener(OnNext2);
        btnRevive.onClick.AddListener(OnRevive);
        btnMoreNew.onClick.AddListener(OnMoreNew);
        nextTimes = 0;
        reviveTimes = 0;
    }
    #region 按钮事件

    /// <summary>
    /// Pays the reward that OnNew set, puts the normal extra-reward button back and opens the user
    /// survey. NewReward = 1 records that this first payout was taken.
    /// </summary>
    private void OnMoreNew()
    {
        btnMoreNew.gameObject.SetActive(false);
        btnMore.gameObject.SetActive(true);
        GameData.Instance.RMB += defultReward;
        UIManager.Instance.Hide<SettlementUI>();

        UIManager.Instance.ShowPopUp<UserResearchUI>("");
        GameManager.instance.HintFinger();
        GameData.Instance.NewReward = 1;
        UmengDisMgr.Instance.CountOnPeoples("newer_guide", "领取免费66.6元");
        // Setting false before true makes the value change even when it was already true, so an
        // observer that reacts only to changes still fires. The same pair follows each payout
        // below.
        GameData.Instance.NeedShowRed.Value = false;
        GameData.Instance.NeedShowRed.Value = true;
    }

    private void OnRevive()
    {
        // Everything in the callback, closing the panel included, runs only after AdControl
        // reports the rewarded video. The false-then-true pair on IdiomResurgence gives its
        // observers a fresh change.
        Util.Singleton<AdControl>.Instance.ShowRwAd("revive_video", () =>
        {
            GameManager.instance.IdiomResurgence.Value = false;
            GameManager.instance.IdiomResurgence.Value = true;
            UIManager.Instance.Hide<SettlementUI>();
            UmengDisMgr.Instance.CountOnNumber("level_revive", "第" + GameData.Instance.AllHaveAnswer + "题,题目Key" + GameManager.instance.qustionId);
        });
    }

    private void OnNext2()
    {
        GameManager.instance.OnNext();
        UIManager.Instance.Hide<SettlementUI>();
        GameData.Instance.NeedShowRed.Value = false;
        GameData.Instance.NeedShowRed.Value = true;
    }

    private void OnNext()
    {
        inv = MainGame.m_this.GetInfo("win_qthb_video");
        // Example with inv = {10, 3}: below 10 answered questions nothing is counted, and every
        // press pays directly. From 10 on, presses 1 to 3 pay directly, and the 4th press
        // (nextTimes 4 > 3) asks for the video. If the video is not completed, nextTimes stays at
        // 4 and the next press asks again.
        if (inv[0] <= GameData.Instance.AllHaveAnswer)
        {
            nextTimes++;
        }
        if (nextTimes > inv[1])
        {
            Util.Singleton<AdControl>.Instance.ShowRwAd("win_qthb_video", () =>
            {
                UIManager.Instance.ShowPopUp<VideoRedUI>("");
                UIManager.Instance.Hide<SettlementUI>();
                nextTimes = 0;
                GameData.Instance.NeedShowRed.Value = false;
                GameData.Instance.NeedShowRed.Value = true;
            });
        }
        else
        {
            // Direct path: pays defultReward, advances and closes, then adds an interstitial only
            // if MainGame reports one for this slot.
            GameData.Instance.RMB += defultReward;
            GameManager.instance.OnNext();
            UIManager.Instance.Hide<SettlementUI>();
            if (MainGame.m_this.HaveIntAd("win_close_half"))
            {
                Util.Singleton<AdControl>.Instance.ShowIntAd("win_close_half");
            }
            GameData.Instance.NeedShowRed.Value = false;
            GameData.Instance.NeedShowRed.Value = true;
        }
    }

    private void OnWD()
    {
        UIManager.Instance.ShowPopUp<WithdrawUI>("");
    }

    private void OnMore()
    {
        UmengDisMgr.Instance.CountOnNumber("win_extra_click", "第" + GameData.Instance.AllHaveAnswer + "题,题目Key" + GameManager.instance.qustionId);
        // Finishing this video also resets nextTimes, so the next Next press starts a fresh count.
        Util.Singleton<AdControl>.Instance.ShowRwAd("win_hb_video", () =>
        {
            UIManager.Instance.ShowPopUp<VideoRedUI>("");
            UIManager.Instance.Hide<SettlementUI>();
            UmengDisMgr.Instance.CountOnNumber("win_extra_get", "第" + GameData.Instance.AllHaveAnswer + "题,题目Key" + GameManager.instance.qustionId);
            nextTimes = 0;
        });
    }

    #endregion

    public void OnOpen(bool isRight)
    {
        // The reward is a quarter of the video reward, e.g. 2 gives 0.5, shown as +0.50元. OnNext
        // and OnMoreNew pay whatever value was set last.
        defultReward = GameData.Instance.GetVideoReward() / 4f;
        txtRmb.text = GameData.Instance.RMB.ToString("f2") + "元";
        if (isRight)
        {
            right.SetActive(true);
            wrong.SetActive(false);
            txtAdd.text = "+" + defultReward.ToString("f2") + "元";
            txtNeed2.text = "距离下次抽奖还差<color=yellow>" + GameData.Instance.LuckySurplus + "</color>题";
            AudioController.Play("Success");

            UmengDisMgr.Instance.CountOnNumber("win_jsy_show", "第" + GameData.Instance.AllHaveAnswer + "题,题目Key" + GameManager.instance.qustionId);
        }
        else
        {
            right.SetActive(false);
            wrong.SetActive(true);
            txtNeed.text = "还需答对<color=yellow>" + GameData.Instance.LuckySurplus + "</color>道题，即可抽奖哦";
            AudioController.Play("Fail");
        }
        // Both Next buttons stay hidden until ShowClose turns them on 2 seconds later.
        btnNext.gameObject.SetActive(false);
        btnNext2.gameObject.SetActive(false);
        StartCoroutine(ShowClose());
    }

    public void OnNew()
    {
        // Divides a config amount by 10000, e.g. 5000 gives 0.5, shown as +0.50元.
        defultReward = GameData.Instance.globalConfig.CashAward / 10000f;
        txtRmb.text = GameData.Instance.RMB.ToString("f2") + "元";
        btnMoreNew.gameObject.SetActive(true);
        btnMore.gameObject.SetActive(false);

        right.SetActive(true);
        wrong.SetActive(false);
        txtAdd.text = "+" + defultReward.ToString("f2") + "元";
        txtNeed2.text = "距离下次抽奖还差<color=yellow>" + GameData.Instance.LuckySurplus + "</color>题";
        AudioController.Play("Success");
        // Points the guide finger at the new-player reward button, which stands in for btnMore
        // until OnMoreNew is pressed.
        GameManager.instance.ShowFinger(btnMoreNew.GetComponent<RectTransform>());
    }

    public override void Hide()
    {
        base.Hide();
        right.SetActive(false);
        wrong.SetActive(false);
        HintMsg();
    }

    public override void Show()
    {
        base.Show();
        ShowMsg();
    }


    IEnumerator ShowClose()
    {
        yield return new WaitForSeconds(2f);
        btnNext.gameObject.SetActive(true);
        btnNext2.gameObject.SetActive(true);
    }

    public void ShowMsg()
    {
        Util.Singleton<AdControl>.Instance.ShowMessageAd("msg", 0, 0);
    }

    void HintMsg()
    {
        Util.Singleton<AdControl>.Instance.HideMessageAd();
    }
}
