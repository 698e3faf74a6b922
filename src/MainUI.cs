/*
 * Drives the main quiz screen. GameManager streams push either a two-choice question or an idiom
 * question into it, and the tapped answer is sent back to GameManager. Reactive values in GameData
 * and PiggyBankData keep the balance, streak, question number, lottery progress and piggy-bank
 * labels current, and the hint count is refreshed after each hint is used or earned. Start wires
 * the buttons, toggles and subscriptions, then either runs the first-launch guide with a fixed
 * question or shows the stored question number with a research or sign-in popup. The fields left,
 * right and correct hold the current choice texts and are shared by the tap handlers and Hint. A
 * limited-time button alternates between a countdown and a 180-second wait.
 */
using DG.Tweening;
using EasyExcelGenerated;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class MainUI : UIBase
{
    public Text txtProblem,txtLevel,txtRight,txtContinuousRight;
    public Text txtPro,txtRmb,txtMoreWD,limitWDText,txtLotteryRight,txtPig,txtNum;
    public Button btnLeft, btnRight, btnWD,btnLimit,btnPig, btnLottery,btnLucky,btnGod, btnSetting, btnHint;
    public Image imgPro,imgHint,Mask,imgHead,imgVideo;
    public Toggle tglBarrage,tglGM;
    public BubbleRed paopao2;
    public HorseRun horseRun;

    public RectTransform top;

	public Transform answer;
	public IdiomUI idiom;

	/// <summary>
	/// Texts of the current left and right choices and of the correct one; Hint and the tap
	/// handlers compare left or right with correct as strings to find the correct button.
	/// </summary>
	string left, right, correct;

    /// <summary>
    /// Running lottery countdown, kept so SetLottery can stop it before starting another, which
    /// keeps two countdowns from writing the same label.
    /// </summary>
    Coroutine ie;
    Color limitWDColor;

    bool isCanGetLimit = false;//是否可以点击限时领取

    /// <summary>
    /// Limited-time countdown tween; Waiting kills it if it is still playing.
    /// </summary>
    Tweener twen;
    System.Random random = new System.Random();
    /// <summary>
    /// Balance last shown in txtRmb, used as the starting point of the animated count-up.
    /// </summary>
    float lasthave;

    public override void Awake()
    {
        base.Awake();
        // FirstEnter 1 marks the first load; it is moved to 2 so the event is counted only once.
        if (GameData.Instance.FirstEnter == 1)
        {
            UmengDisMgr.Instance.CountOnPeoples("FirstEnterLoadingsuccess", null);
            GameData.Instance.FirstEnter = 2;
        }
    }

    void Start()
    {
        limitWDColor = limitWDText.color;
        btnLeft.onClick.AddListener(OnLeft);
        btnRight.onClick.AddListener(OnRight);
        btnWD.onClick.AddListener(OnWD);
        btnLottery.onClick.AddListener(OnLottery);
        btnLimit.onClick.AddListener(OnLimitReward);
        btnPig.onClick.AddListener(OnPig);
        btnLucky.onClick.AddListener(OnLucky);
        btnGod.onClick.AddListener(OnGod);
        btnSetting.onClick.AddListener(OnSetting);
        btnHint.onClick.AddListener(OnHint);
        tglBarrage.onValueChanged.AddListener(OnChangeV);
        tglGM.onValueChanged.AddListener(OnGm);
        // Balance with two decimals, e.g. 3.5 is shown as 3.50元.
        txtRmb.text = string.Format("{0}元",GameData.Instance.RMB.ToString("f2"));
        lasthave= GameData.Instance.RMB;
        GameManager.instance.ShowProblem1.Subscribe(ShowProblem).AddTo(this);
        GameManager.instance.ShowIdiomProblem1.Subscribe(ShowIdiomProblem).AddTo(this);
        GameData.Instance.GameAnswer.Subscribe(l =>
        {
            txtLevel.text= string.Format("第{0}题", l);
            // An answer number of 0 or less clears the label instead of showing question 0.
            if (l <= 0)
            {
                txtLevel.text = "";
            }
        }).AddTo(this);
        GameData.Instance.ContinuousRightAnswer.Subscribe(l =>
        {
            if (l < 0)
            {
                l = 0;
            }
            txtContinuousRight.text = string.Format("连对x<color=#ffe970><size=41>{0}</size></color>", l);
        }).AddTo(this);
        // The stream takes the stored value, so the label shows it (negatives as 0) and a later
        // reset to 0 notifies.
        GameData.Instance.ContinuousRightAnswer.Value = GameData.Instance.ContinuousRight;
        GameData.Instance.AllRightAnswers.Subscribe(l =>
        {
            // Any change in the right-answer total recomputes the lottery progress.
            SetLottery();
        }).AddTo(this);
        GameData.Instance.GameRmb.Subscribe(r =>
        {
            // A balance of 0 or less leaves both labels unchanged.
            if (r <= 0)
            {
                return;
            }
            // Distance to the 300 target, read from the stored balance: with 120.4 the remainder
            // 179.6 is shown rounded as 180, and at 300 or more the task-complete text is shown.
            float remain = 300 - GameData.Instance.RMB;
            if (remain > 0)
            {
                txtMoreWD.text = string.Format("再赚{0}元\n提现300元", remain.ToString("f0"));
            }
            else
            {
                txtMoreWD.text = string.Format("完成任务\n提现300元");
            }
            // After a video reward the label waits 1.5 s, then counts from the last shown balance
            // to the new one over 1 s, e.g. 1.20 up to 1.50. The flag is cleared at once, so the
            // next change is shown without animation.
            if (GameData.Instance.haveVideo == true)
            {
                Observable.Timer(System.TimeSpan.FromSeconds(1.5)).Subscribe(_ =>
                {
                    var have = lasthave;
                    DOTween.To(() => have, x => have = x, r, 1f).OnUpdate(() =>
                    {
                        txtRmb.text = string.Format("{0}元", have.ToString("f2"));
                    }).OnComplete(() =>
                    {
                        // lasthave is the shown balance: set here when a count-up completes, and
                        // below when a balance is shown at once.
                        lasthave = r;
                    });
                });
                GameData.Instance.haveVideo = false;
            }
            else
            {
                txtRmb.text = string.Format("{0}元", r.ToString("f2"));
                lasthave = r;
            }
        }).AddTo(this);
        PiggyBankData.Instance.PigRedIconUpdate.Subscribe(p =>
        {
            txtPig.text = PiggyBankData.Instance.pigData.deposit.ToString();
        });
        WeChatContral.Instance.UserUrl_sprite.Subscribe(s =>
        {
            imgHead.sprite = s;
        }).AddTo(this);
        txtPig.text = PiggyBankData.Instance.pigData.deposit.ToString();
        PiggyBankData.Instance.PushPopup.Subscribe(a =>
        {
            if (a)
            {
                UIManager.Instance.ShowPopUp<PiggyBankUI>();
            }
        });
        SetLottery();
        //提现红点动画
        GameData.Instance.NeedShowPig.Subscribe(b =>
        {
            if (b)
            {
                GameManager.instance.ShowPigAnim(6, Vector3.zero, btnPig.transform.position);
            }
        }).AddTo(this);
        GameData.Instance.NeedShowRed.Subscribe(b =>
        {
            if (b)
            {
                GameManager.instance.ShowRedAnim(10, Vector3.zero, btnWD.transform.position);
            }
        }).AddTo(this);
        //弹幕
        if (GameData.Instance.HorseConfig == 0)
        {
            tglBarrage.isOn = false;
            tglBarrage.isOn = true;
        }
        else
        {
            tglBarrage.isOn = true;
            tglBarrage.isOn = false;
        }
        UpdateHint();
        // NewReward 0 means the first-launch guide. The mask blocks taps while the fixed question
        // is set up, and 1.25 s later NewGuide1UI opens; closing it points the finger at the
        // right-hand correct answer and lifts the mask.
        if (GameData.Instance.NewReward == 0)
        {
            Mask.gameObject.SetActive(true);
            ShowNewQuastion();
            Observable.Timer(System.TimeSpan.FromSeconds(1.25)).Subscribe(_ =>
            {
                UIManager.Instance.ShowPopUp<NewGuide1UI>().OnShow(() =>
                {
                    GameManager.instance.ShowFinger(btnRight.GetComponent<RectTransform>());
                    Mask.gameObject.SetActive(false);
                    UmengDisMgr.Instance.CountOnPeoples("newer_guide", "引导点击第一题答案");
                });
            });
        }
        else
        {
            txtLevel.text = string.Format("第{0}题", GameData.Instance.AllHaveAnswer);
            // Returning players get the research popup while NewResearch is 0; otherwise they get
            // the sign-in popup if today is not signed and the balance is not zero.
            if (GameData.Instance.NewResearch == 0)
            {
                UIManager.Instance.ShowPopUp<UserResearchUI>();
            }
            else if (!GameData.Instance.IsDaySigin() && GameData.Instance.RMB != 0)
            {
                UIManager.Instance.ShowPopUp<SiginUI>();
            }
        }
        //超长手机延迟
        if (GameManager.instance.isLongPhone)
        {
            Observable.Timer(System.TimeSpan.FromSeconds(1.5)).Subscribe(_ =>
            {
                // The Animator is disabled first so its animation stops writing transforms; top is
                // then shifted 60 units down.
                transform.GetComponent<Animator>().enabled = false;
                top.localPosition += new Vector3(0, -60, 0);
            });
        }
    }

    void OnHint()
    {
        // A stored hint is spent if one is left. Otherwise an interstitial ad is shown, and its
        // callback grants three hints without spending one.
        if (GameData.Instance.IdiomHints > 0)
        {
            Hint();
        }
        else
        {
            AdControl.Instance.ShowIntAd("tips_int", () =>
            {
                GameData.Instance.IdiomHints += 3;
                UpdateHint();
            }, null);
        }
    }

    void UpdateHint()
    {
        // With hints left the count is shown; at zero the count is cleared and the video icon
        // shows that the next tap plays an ad.
        int num = GameData.Instance.IdiomHints;
        if (num > 0)
        {
            txtNum.text = num.ToString();
            imgVideo.gameObject.SetActive(false);
        }
        else
        {
            txtNum.text = "";
            imgVideo.gameObject.SetActive(true);
        }
    }

    void Hint()
    {
        // Spends one hint, then either lets the idiom panel give its hint or flashes the correct
        // choice green. The flash is five yoyo loops of 0.3 s, about 1.5 s, and the odd loop count
        // makes it end on green.
        GameData.Instance.IdiomHints -= 1;
        if (GameManager.instance.topicType == TopicType.idiom)
        {
            idiom.OnHint();
        }else if (right == correct)
        {
            btnRight.GetComponent<Image>().DOColor(Color.green, 0.3f).SetLoops(5, LoopType.Yoyo);
        }
        else
        {
            btnLeft.GetComponent<Image>().DOColor(Color.green, 0.3f).SetLoops(5, LoopType.Yoyo);
        }
        UpdateHint();
    }

    private void OnGm(bool arg0)
    {
        if (arg0)
        {
            UIManager.Instance.ShowPopUp<GMUI>();
        }
        else
        {
            UIManager.Instance.Hide<GMUI>();
        }
    }

    private void OnSetting()
    {
        UIManager.Instance.ShowPopUp<SettingUI>();
    }

    void ShowChatHint()
    {
        // Shows imgHint after 5 s, hides it 10 s later and starts again, so it is visible 10 s out
        // of every 15 s until this object is destroyed.
        Observable.Timer(System.TimeSpan.FromSeconds(5)).Subscribe(__ =>
        {
            imgHint.gameObject.SetActive(true);
            Observable.Timer(System.TimeSpan.FromSeconds(10)).Subscribe(_ =>
               {
                   imgHint.gameObject.SetActive(false);
                   ShowChatHint();
               }).AddTo(this);
        }).AddTo(this);
    }

    void OnChangeV(bool arg0)
    {
        if (arg0)
        {
            horseRun.StartHorse();
            // Stores 0 for barrage on and 1 for off, the values Start reads back.
            GameData.Instance.HorseConfig = 0;
        }
        else
        {
            horseRun.StopHorse();
            GameData.Instance.HorseConfig = 1;
        }
    }

    void OnGod()
    {
        UIManager.Instance.ShowPopUp<WealthGodUI>();
    }

    void OnLucky()
    {
        UIManager.Instance.ShowPopUp<SpellLuckUI>();
        UmengDisMgr.Instance.CountOnNumber("psq_icon",null);
    }

    void OnChatRoom()
    {
        UIManager.Instance.ShowPopUp<ChatRoomUI>();
    }

    void OnPig()
    {
        UIManager.Instance.ShowPopUp<PiggyBankUI>();
    }

    public void OnLimitReward()
    {
        UIManager.Instance.ShowPopUp<LimitRedUI>().Open(this);
    }

    void SetLottery()
    {
        // Progress is LuckyWard minus LuckySurplus, out of LuckyWard: with 10 and 3 left the label
        // reads 7/10 and the bar fills to 0.7.
        var all = GameData.Instance.LuckyWard;
        var cur = all - GameData.Instance.LuckySurplus;
        txtRight.text = string.Format("答对:{0}",GameData.Instance.AllRightAnswer);
        if (ie!=null)
        {
            StopCoroutine(ie);
        }
        if (cur >= all)
        {
            // Only the first call after the goal is reached sets isCanLucky and a deadline
            // luckyTime seconds from now. Later calls keep that deadline, so the countdown resumes
            // from the stored time.
            if (!GameData.Instance.isCanLucky)
            {
                GameData.Instance.isCanLucky = true;
                GameData.Instance.localData.startLuckyTime = DateTime.Now + TimeSpan.FromSeconds(GameData.Instance.luckyTime);
                // The lottery guide is shown only while NewLucky is 0.
                if (GameData.Instance.NewLucky == 0)
                {
                    GameManager.instance.ShowGUID2(btnLottery.GetComponent<RectTransform>(),"恭喜获得抽奖机会！快去抽奖吧");
                    GameData.Instance.NewLucky = 1;
                }
            }
            var time = (float)(GameData.Instance.localData.startLuckyTime - DateTime.Now).TotalSeconds;
            ie=StartCoroutine(LuckyCountDown(time, txtLotteryRight, () =>
            {
                // When the countdown ends, the lottery state is updated and this method runs again
                // to redraw the bar.
                GameData.Instance.UpdateLucky(false);
                SetLottery();
            }));
            txtPro.text = string.Format("{0}/{1}",all,all);
            btnLottery.transform.Find("Image").GetComponent<Image>().gameObject.SetActive(true);
            UmengDisMgr.Instance.CountOnPeoples("cjtx_cj_arrive", GameData.Instance.LuckyTimes.ToString());
        }
        else
        {
            txtLotteryRight.text = string.Format("继续答对<color=red>{0}</color>道题可<color=red>抽奖</color>！", GameData.Instance.LuckySurplus);
            txtPro.text = string.Format("{0}/{1}", cur, all);
            btnLottery.transform.Find("Image").GetComponent<Image>().gameObject.SetActive(false);
        }
        imgPro.fillAmount = (float)cur / all;
    }

    private IEnumerator LuckyCountDown(float time,Text txt,Action cb)
    {
        // Shows the remaining time as mm:ss once per second, e.g. 125.7 s shows 02:05, then 02:04,
        // down to 00:00, then runs cb. A time already below 0 runs cb without waiting.
        while (time >= 0)
        {
            txt.text = string.Format("本次抽奖时间剩余<color=red>{0:D2}:{1:D2}</color>", ((int)time) / 60,((int)time) % 60);
            yield return new WaitForSeconds(1);
            time--;
        }
        cb();
    }

    public void CheckLimitTime()
    {
        // The time the limited button appeared is stored as text.
        GameData.Instance.LimitClickDataTime = DateTime.Now.ToString();
        btnLimit.gameObject.SetActive(true);
        int time = GameData.Instance.limitTime;
        // Tweens an int from limitTime to 0 over limitTime seconds with linear easing, so it drops
        // about one per second; 90 shows as 01:30. At the end Waiting hides the button.
        twen = DOTween.To(() => time, x => time = x, 0, time).SetEase(Ease.Linear ).
                OnUpdate(() => {
                    limitWDText.text = string.Format("{0:D2}:{1:D2}", time / 60, time % 60);
        }).OnComplete(() => {
            Waiting();
        });
    }

    public void Waiting()
    {
        if (twen != null && twen.IsPlaying())
        {
            // Kill(false) stops the tween without running OnComplete, so an early call does not
            // run Waiting a second time.
            twen.Kill(false);
        }
        //限时领取等待倒计时结束
        btnLimit.gameObject.SetActive(false);
        // After 180 s the button and its countdown return, so the two methods alternate for as
        // long as this object lives.
        Observable.Timer(System.TimeSpan.FromSeconds(180)).Subscribe(_ =>
        {
            CheckLimitTime();
        }).AddTo(this);
    }

    void OnLottery()
    {
        if (!GameData.Instance.isCanLucky)
        {
            // Without a lottery chance, a toast explains how to earn one instead of opening the
            // popup.
            GameManager.instance.ShowText("暂无抽奖机会，继续答题可获得抽奖提现机会");
            return;
        }
        UIManager.Instance.ShowPopUp<LuckyUI>();
    }

    void OnWD()
    {
        UIManager.Instance.ShowPopUp<WithdrawUI>();
    }

    private void OnRight()
    {
        // During the guide, or while the balance is 0, a tap on the right-hand button opens the
        // new-player settlement instead of answering; in the guide question right holds the
        // correct answer.
        if (GameData.Instance.NewReward == 0 || GameData.Instance.RMB == 0)
        {
            UIManager.Instance.ShowPopUp<SettlementUI>().OnNew();
            return;
        }
        GameManager.instance.OnAnswer(right);
        // A wrong choice turns red and is disabled so it cannot be tapped again, while the other
        // button stays open; a correct choice turns green.
        if (right != correct)
        {
            btnRight.GetComponent<Image>().color = Color.red;
            btnRight.interactable = false;
        }
        else
        {
            btnRight.GetComponent<Image>().color = Color.green;
        }
    }

    private void OnLeft()
    {
        // The first-launch guide question is not one of GameManager's, so it is not passed on.
        if (GameData.Instance.NewReward != 0)
            GameManager.instance.OnAnswer(left);
		if (left != correct)
        {
            btnLeft.GetComponent<Image>().color = Color.red;
            btnLeft.interactable = false;
        }
        else
        {
            btnLeft.GetComponent<Image>().color = Color.green;
        }
    }

    void ShowIdiomProblem(IdimLevel config) 
    {
        if (config == null)
        {
            return;
        }
        // Swaps the two-choice panel for the idiom panel and loads the question into it 0.1 s
        // later, passing GameManager's right and wrong handlers as callbacks.
        answer.gameObject.SetActive(false);
        idiom.gameObject.SetActive(true);
        Observable.Timer(TimeSpan.FromSeconds(0.1f)).Subscribe(_ =>
        {
            idiom.ShowQuastion(config, GameManager.instance.OnRight, GameManager.instance.OnWrong);
        });
        // Here the bubble appears only with a positive balance, while two-choice questions always
        // show it.
        if (GameData.Instance.RMB > 0)
        {
            paopao2.gameObject.SetActive(true);
        }
        CheckHint();
    }

    void ShowNewQuastion()
    {
        answer.gameObject.SetActive(true);
        idiom.gameObject.SetActive(false);
        txtProblem.text = "一年共有多少天?";
        btnLeft.GetComponentInChildren<Text>().text = "100天";
        btnRight.GetComponentInChildren<Text>().text = "365天";
        left = "100天";
        // right is made the correct answer, so the guide finger on btnRight points at it.
        right = correct = "365天";
    }
    
	void ShowProblem(AnswerConfig config)
	{
		if (config == null)
		{
			return;
		}
        answer.gameObject.SetActive(true);
        idiom.gameObject.SetActive(false);
        txtProblem.text = config.subject;
		correct = config.right;
		// Picks a random side for the correct answer: Next(2) gives 0 or 1, and right takes the
		// other entry. E.g. with {"10","12"} and 1, "12" goes on the left and "10" on the right.
		var arr = new string[] { config.right, config.wrong };
		left = arr[random.Next(2)];
		right = arr[0] == left ? arr[1] : arr[0];
		btnLeft.GetComponentInChildren<Text>().text = left;
		btnRight.GetComponentInChildren<Text>().text = right;
        // Colours and interactivity left by the last answer are reset, and taps stay blocked for 1
        // s by SetClick.
        btnLeft.GetComponent<Image>().color = Color.white;
        btnRight.GetComponent<Image>().color = Color.white;
        btnLeft.interactable = false;
        btnRight.interactable = false;
        StartCoroutine(SetClick());
        paopao2.gameObject.SetActive(true);
        CheckHint();
    }

    private IEnumerator SetClick()
    {
        yield return new WaitForSeconds(1f);
        btnLeft.interactable = true;
        btnRight.interactable = true;
    }

    void CheckHint()
    {
        // The withdraw red dot shows while the new-player withdrawal is not done and the
        // right-answer count has reached newAnswer. The guide popup opens only on the exact count:
        // with newAnswer 5 it opens at the fifth right answer but not the sixth.
        if (GameData.Instance.localData.haveNewWD==false&&GameData.Instance.AllRightAnswer>=GameData.Instance.newAnswer)
        {
            btnWD.transform.Find("Image").gameObject.SetActive(true);
            if (GameData.Instance.AllRightAnswer==GameData.Instance.newAnswer)
            {
                UIManager.Instance.ShowPopUp<NewGuide2UI>();
            }
        }
        else
        {
            btnWD.transform.Find("Image").gameObject.SetActive(false);
        }
    }
}
