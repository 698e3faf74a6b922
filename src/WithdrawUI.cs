/*
 * Withdrawal screen. Start wires buttons and reactive subscriptions, and Show refreshes the
 * lottery progress and the amount toggles. UpdateWDItem rebuilds the toggles from
 * GameData.withdrawList. Each toggle's listener, built by GetTgl, stores the chosen amount in
 * currRmb and sets canWD from its progress. OnWD reads both fields, so it acts on whichever toggle
 * callback ran last. Countdown coroutines are kept in ie and wdCountDowns so that a later refresh
 * can stop them before starting new ones.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WithdrawUI : UIBase
{

	public Button btnUser;
	public Button btnPrivacy;
	public Button btnLucky;
	public Button btnWD;
	public Button btnRecord;
	public Button btnClose;
	public Button btnQuastion;
	public Image imgPro;
	public Image imgHead;
	public Image imgExplainPro;
	public Text txtRmb;
	public Text txtID;
	public Text txtTime;
	public Text txtTile;
	public Text txtExplainPro;
	public Text txtCondition;
	public Text txtCompletePro;
	public Sprite haveWD;
	public Sprite newWD;
	public Sprite timeWD;
	public Transform tglList;
	public Transform Rule;
	public RectTransform top;
	private float currRmb;
	private bool canWD;
	private Coroutine ie;
	private List<Coroutine> wdCountDowns = new List<Coroutine>();

	void Start()
	{
		btnUser.onClick.AddListener(() =>
		{
			Util.Singleton<AdControl>.Instance.ShowUser();
		});
		btnPrivacy.onClick.AddListener(() =>
		{
			Util.Singleton<AdControl>.Instance.ShowProtocol();
		});

		btnLucky.onClick.AddListener(OnLucky);
		btnWD.onClick.AddListener(OnWD);
		btnRecord.onClick.AddListener(OnRecord);
		btnClose.onClick.AddListener(OnClose);
		btnQuastion.onClick.AddListener(() =>
		{
			Rule.gameObject.SetActive(true);
		});

		// The ID text is filled whenever AdControl returns the id; before that it keeps its scene
		// value.
		Util.Singleton<AdControl>.Instance.GetAndroidID(id =>
	   {
		   txtID.text = string.Format("ID:{0}", id);
	   });
		// Subscriptions use AddTo(this), so they are disposed along with this component.
		GameData.Instance.GameRmb.Subscribe(r =>
		{
			txtRmb.text = string.Format("{0}元", r.ToString("f2"));
		}).AddTo(this);
		imgHead.sprite = WeChatContral.Instance.UserUrl_sprite.Value;
		// Only a true value from WithdrawItemUpdate rebuilds the toggles; false is ignored.
		GameData.Instance.WithdrawItemUpdate.Subscribe(b =>
		{
			if (b)
			{
				UpdateWDItem();
			}
		}).AddTo(this);
		txtRmb.text = string.Format("{0}元", GameData.Instance.RMB.ToString("f2"));
		// 长面屏
		if (GameManager.instance.isLongPhone)
		{
			top.sizeDelta += new Vector2(0, 90);
		}
		WeChatContral.Instance.UserUrl_sprite.Subscribe(s =>
		{
			imgHead.sprite = s;
		}).AddTo(this);
	}

	void SetLottery()
	{
		int max = GameData.Instance.LuckyWard;
		// For example, max 10 and LuckySurplus 3 give cur 7, the text "3 more", and a 0.7
		// fill.
		int cur = max - GameData.Instance.LuckySurplus;
		// Any running lottery countdown is stopped first, so repeated calls never leave two timers
		// writing txtTime.
		if (ie != null)
		{
			StopCoroutine(ie);
		}

		// Once no questions remain, the lottery is open until startLuckyTime. A countdown of more
		// than one second restarts SetLottery when it ends, which re-reads GameData and can then
		// show the question prompt again.
		if (cur >= max)
		{
			float cd = (float)(GameData.Instance.localData.startLuckyTime - DateTime.Now).TotalSeconds;

			if (cd > 1.0f)
			{
				ie = StartCoroutine(LuckyCountDown(cd, txtTime, () =>
			  {
				  SetLottery();
			  }));
			}
			btnLucky.transform.Find("Image").GetComponent<Image>().gameObject.SetActive(true);
		}
		else
		{
			txtTime.text = string.Format("继续猜对<color=red>{0}</color>道题可<color=red>抽奖</color>！", max - cur);
			btnLucky.transform.Find("Image").GetComponent<Image>().gameObject.SetActive(false);
		}

		imgPro.fillAmount = (float)cur / max;
	}

	void OnClose()
	{
		UIManager.Instance.Hide<WithdrawUI>();
	}

	public override void Show()
	{
		base.Show();
		SetLottery();

		UpdateWDItem();
		// The first-withdrawal hint appears only when NewGUIDWD is 0 and enough answers are
		// correct. Setting it to 1 here begins the guide steps that OnWD continues.
		if (GameData.Instance.NewGUIDWD == 0 && GameData.Instance.AllRightAnswer >= GameData.Instance.newAnswer)
		{
			GameManager.instance.ShowFinger(btnWD.GetComponent<RectTransform>());
			UmengDisMgr.Instance.CountOnNumber("tx0.3_arrive");
			UmengDisMgr.Instance.CountOnPeoples("newer_guide", "引导点击新人提现");
			GameData.Instance.NewGUIDWD = 1;
		}
		UmengDisMgr.Instance.CountOnNumber("tx_show");
		Util.Singleton<AdControl>.Instance.HideBanner();
	}

	void OnRecord()
	{
		UIManager.Instance.ShowPopUp<WithdrawRecordUI>("").OnOpen(GameData.Instance.localData.records);
	}

	void OnWD()
	{
		// canWD and currRmb come from the last toggle callback, so the button follows the selected
		// amount's progress.
		if (canWD)
		{
			if (currRmb == 0.3f)
			{
				// After the withdrawal reports back, a success turns off canWD, rebuilds the items
				// and selects the second toggle. The guide steps advance whether or not it
				// succeeded: 1 becomes 2, and 2 points at the lottery area, closes the success
				// panel and becomes 3.
				WithdrawFeedback.Instance.Withdraw(currRmb, "defult03", GameData.Instance.OnNewWD, b =>
				 {
					 if (b)
					 {
						 canWD = false;
						 UpdateWDItem();
						 tglList.GetChild(1).GetComponent<Toggle>().isOn = true;
						 UmengDisMgr.Instance.CountOnNumber("tx0.tx0.3_get");
					 }

					 if (GameData.Instance.NewGUIDWD == 1)
					 {
						 GameData.Instance.NewGUIDWD = 2;
					 }
					 else if (GameData.Instance.NewGUIDWD == 2)
					 {
						 GameManager.instance.ShowGuideView(txtTime.transform.parent.GetComponent<RectTransform>());
						 UIManager.Instance.Hide<WithdrawSucceedUI>();
						 GameData.Instance.NewGUIDWD = 3;
					 }
				 });

				return;
			}
			// Any other amount, even one whose condition is met, only shows a full-quota message,
			// and no withdrawal is requested.
			GameManager.instance.ShowText(string.Format("很遗憾！\n今日【{0}元】提现用户已达到1500/1500名，\n请明日再试或尝试其他提现额度。", currRmb));
			return;
		}

		GameManager.instance.ShowText("请先完成提现条件");

	}

	void OnLucky()
	{
		if (!GameData.Instance.isCanLucky)
		{
			GameManager.instance.ShowText("暂无抽奖机会，继续答题可获得抽奖提现机会");
			return;
		}
		// isCanLucky alone decides whether the lottery popup may open.
		UIManager.Instance.ShowPopUp<LuckyUI>("");
	}

	void UpdateWDItem()
	{
		List<float> wdList = GameData.Instance.withdrawList;
		Dictionary<float, DateTime> temporaryWD = GameData.Instance.localData.temporaryWD;

		DefultItems();
		// The countdowns of an earlier call are stopped, so one runs for each temporary amount.
		wdCountDowns.ForEach(StopCoroutine);
		wdCountDowns.Clear();
		// Items are filled from the last amount to the first, and amounts beyond the number of
		// child toggles are skipped. Every toggle gets its listener replaced and is turned on.
		for (int i = wdList.Count - 1; i >= 0; i--)
		{
			if (i >= tglList.childCount)
			{
				continue;
			}

			Transform item = tglList.GetChild(i);
			item.gameObject.SetActive(true);
			item.Find("Label").GetComponent<Text>().text = wdList[i] + "元";
			item.GetComponent<Toggle>().onValueChanged.RemoveAllListeners();
			item.GetComponent<Toggle>().onValueChanged.AddListener(GetTgl(wdList[i]));
			// Unity raises onValueChanged only when isOn actually changes, so this runs GetTgl's
			// listener only for a toggle that was off.
			item.GetComponent<Toggle>().isOn = true;

			if (temporaryWD.ContainsKey(wdList[i]))
			{
				// Time left is luckyTime minus the seconds since the amount was stored; for
				// example, 600 with 100 seconds elapsed gives 500, shown as 08:20. An expired
				// entry calls CheckTemporaryWD at once.
				float countDown = GameData.Instance.luckyTime - (float)(DateTime.Now - temporaryWD[wdList[i]]).TotalSeconds;
				if (countDown > 0)
				{
					item.Find("time").gameObject.SetActive(true);
					item.Find("imgTag").gameObject.SetActive(true);
					item.Find("imgTag").GetComponent<Image>().sprite = timeWD;

					wdCountDowns.Add(StartCoroutine(WithdrawCountDown(countDown, item.Find("time").Find("txtTime").GetComponent<Text>(), () =>
					   {
						   GameData.Instance.CheckTemporaryWD();
					   })));

				}
				else
				{
					GameData.Instance.CheckTemporaryWD();
				}
			}

			// The 0.3 amount is the new-user item. Once haveNewWD is set, it is locked, unselected
			// and the second toggle is selected instead.
			if (wdList[i] == 0.3f)
			{
				item.Find("imgTag").gameObject.SetActive(true);
				if (GameData.Instance.localData.haveNewWD)
				{
					item.Find("imgTag").GetComponent<Image>().sprite = haveWD;
					item.GetComponent<Toggle>().interactable = false;
					item.GetComponent<Toggle>().isOn = false;
					tglList.GetChild(1).GetComponent<Toggle>().isOn = true;
				}
				else
				{
					item.Find("imgTag").GetComponent<Image>().sprite = newWD;
					item.GetComponent<Toggle>().interactable = true;
					// Off then on forces onValueChanged to fire. The listener ignores the bool, so
					// it runs for both changes and ends with this amount selected.
					item.GetComponent<Toggle>().isOn = false;
					item.GetComponent<Toggle>().isOn = true;
				}
			}
		}

	}

	/// <summary>
	/// Builds one listener per amount that captures rmb. Each call rewrites the explanation texts
	/// and the progress bar and sets canWD, whatever the toggle's new state.
	/// </summary>
	UnityAction<bool> GetTgl(float rmb)
	{
		return b =>
		 {
			 currRmb = rmb;
			 txtTile.text = rmb + "元提现说明:";
			 string explainPro = null;
			 string explain = null;
			 string complete = null;
			 // The first list amount counts correct answers against newAnswer, capped at 1. For
			 // example, 15 of 20 gives 0.75, shown as "75.00%", and canWD stays false.
			 if (rmb == GameData.Instance.withdrawList[0])
			 {
				 int max = GameData.Instance.newAnswer;
				 int current = GameData.Instance.AllRightAnswer;
				 explain = string.Format("新手专享，累计答对<color=red>{0}</color>道题即可领取", max);
				 complete = string.Format("[当前已答对题目数]:<color=red>{0}题</color>", current);
				 float p = (float)current / max;
				 p = p > 1 ? 1.0f : p;
				 explainPro = string.Format("进度:{0}%", (p * 100).ToString("f2"));
				 imgExplainPro.fillAmount = p;
				 if (p >= 1.0f)
				 {
					 canWD = true;
				 }
				 else
				 {
					 canWD = false;
				 }
			 }
			 else
			 {
				 // @条件一 根据临时提现列表
				 Dictionary<float, DateTime> temporaryWD = GameData.Instance.localData.temporaryWD;
				 float rmbCount = GameData.Instance.RMB;
				 explain = string.Format("【提现条件】：<color=red>满足余额{0}元</color>", rmb);
				 complete = string.Format("当前余额:<color=red>{0}元</color>", rmbCount.ToString("f2"));
				 // The balance ratio is capped at 1. For amounts that are not temporary, it counts
				 // for 80%. Each day condition then adds up to 10% (its days capped at those asked),
				 // but only once the previous stage is full. For example, full balance gives 0.8, and
				 // 5 of 10 days adds 0.05, giving 0.85, which stops before stage three.
				 float p = rmbCount / rmb;
				 p = p > 1 ? 1.0f : p;

				 // A temporary amount uses only the capped balance ratio, so a balance at or above
				 // the amount gives 1 and allows withdrawal.
				 if (!temporaryWD.ContainsKey(rmb))// 只有不是临时提现的时候
				 {
					 p *= 0.8f;
					 int dayAnswerCount = GameData.Instance.DayHaveAnswer;
					 // @条件二 已累计登陆天数
					 if (p >= 0.8f)
					 {
						 int total = GameData.Instance.TotalAnswerDays;
						 int maxDay = GameData.Instance.addUpDay;
						 int answerCount = GameData.Instance.addUpAnswer;

						 // Each stage that is reached replaces the condition and status texts, so
						 // the panel always describes the latest stage unlocked.
						 explain = string.Format("【提现条件】：<color=red>累计登陆{0}天，每天答题{1}道</color>", maxDay, answerCount);
						 complete = string.Format("已累计登陆天数:<color=red>{0}天，今日答题数:{1}道</color>", total, dayAnswerCount);
						 float c = (float)total / maxDay;
						 c = c > 1 ? 1.0f : c;
						 p += c * 0.1f;
					 }
					 // @条件三 已连续登陆
					 if (p >= 0.9f)
					 {
						 int continuous = GameData.Instance.ContinuousAnswerDays;
						 int maxContinuous = GameData.Instance.continuousDay;
						 int answerCount = GameData.Instance.continuousAnswer;
						 explain = string.Format("【提现条件】：<color=red>连续登陆{0}天，每天答题{1}道</color>", maxContinuous, answerCount);
						 complete = string.Format("已连续登陆天数:<color=red>{0}天，今日答题数:{1}道</color>", continuous, dayAnswerCount);
						 float c = (float)continuous / maxContinuous;
						 c = c > 1 ? 1.0f : c;
						 p += c * 0.1f;
					 }
				 }

				 explainPro = string.Format("进度:{0}%", (p * 100).ToString("f2"));
				 imgExplainPro.fillAmount = p;
				 if (p >= 1.0f)
				 {
					 canWD = true;
				 }
				 else
				 {
					 canWD = false;
				 }

			 }

			 txtExplainPro.text = explainPro;
			 txtCondition.text = explain;
			 txtCompletePro.text = complete;
		 };
	}

	/// <summary>
	/// Hides every toggle with its tag and timer before UpdateWDItem turns the needed ones back on,
	/// so items beyond the current list stay hidden.
	/// </summary>
	void DefultItems()
	{
		for (int i = 0; i < tglList.childCount; i++)
		{
			tglList.GetChild(i).gameObject.SetActive(false);
			tglList.GetChild(i).Find("imgTag").gameObject.SetActive(false);
			tglList.GetChild(i).Find("time").gameObject.SetActive(false);
		}
	}

	IEnumerator WithdrawCountDown(float time, Text txt, Action cb)
	{
		// The loop runs while time is at least 0, stepping one per second. For example, 2.5 shows
		// 00:02, 00:01 and 00:00, then the callback runs about three seconds later.
		while (time >= 0)
		{
			txt.text = string.Format("{0:D2}:{1:D2}", (int)time / 60, (int)time % 60);
			yield return new WaitForSeconds(1.0f);
			--time;
		}

		cb();
	}

	IEnumerator LuckyCountDown(float time, Text txt, Action cb)
	{
		// Works like WithdrawCountDown but writes the lottery-expiry message. SetLottery passes
		// itself as the callback, so the view refreshes when the time is up.
		while (time >= 0)
		{
			txt.text = string.Format("本次抽奖机会即将失效！剩余<color=red>{0:D2}:{1:D2}</color>", (int)time / 60, (int)time % 60);
			yield return new WaitForSeconds(1.0f);
			--time;
		}

		cb();
	}

	public override void Hide()
	{
		base.Hide();
		// An interstitial is shown on closing only when MainGame reports one for this slot; the
		// message ad and banner are hidden in either case.
		if (MainGame.m_this.HaveIntAd("tx_half"))
		{
			Util.Singleton<AdControl>.Instance.ShowIntAd("tx_half");
		}

		Util.Singleton<AdControl>.Instance.HideMessageAd();
		Util.Singleton<AdControl>.Instance.HideBanner();

	}

}
