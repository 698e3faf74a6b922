/*
 * Runs a lucky-draw panel that shows eight prize values from the current draw config, plays a
 * rewarded ad, and then spins a highlight across the items to a chosen slot. UpdateUI refreshes
 * the config, the item values, the draw button, the progress bar and the countdown hint. It runs
 * from Start, from Show, one second after any bubble action fires, and after each draw.
 * SetItemValue must run after currLuckyConfig is set, because both SetItem and the slot lookup in
 * OnLucky read its list.
 */
using DG.Tweening;
using EasyExcelGenerated;
using LotteryExtension;
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Util;

public class LuckyUI : UIBase
{
    public Button btnClose;
    public Button btnLucky;
    public Button btnGet;
    public Button btnWD;

    public Text txtPro;
    public Text txtHint;
    public Text txtHint2;
    public Text txtBig;
    public Text txtAdd;

    public Image imgPro;

    public Transform cashPopup;
    public Transform bigPopup;
    /// <summary>
    /// Seconds the spin animation lasts; passed to PlayOrderSkipAni.
    /// </summary>
    public float luckyTime = 5;

    public List<Transform> listItems;
    public List<BubbleRed> paopaos;

    System.Random random = new System.Random();
    /// <summary>
    /// Item highlighted most recently by the spin; the draw result blinks on it.
    /// </summary>
    Transform lastLuckyT;
    float checkCost;
    /// <summary>
    /// Holds Item1..Item8 in order, so the value at index i belongs to slot i + 1.
    /// </summary>
    List<float> currLuckyItemValue;
    DrawConfig currLuckyConfig;
    public GameObject imgRigth1, imgRigth2;

    // Use this for initialization
    void Start()
    {
        btnClose.onClick.AddListener(OnClose);
        btnLucky.onClick.AddListener(OnLucky);
        btnGet.onClick.AddListener(OnGet);
        btnWD.onClick.AddListener(OnWD);

        // Highlights each item the carousel reaches and clears the previous one, which keeps
        // exactly one item lit.
        LotteryAni.mLunboingTrans.Subscribe(t =>
        {
            if (t == null)
                return;

            t.GetComponent<LuckyItem>().SetHL(true);
            if (lastLuckyT)
                lastLuckyT.GetComponent<LuckyItem>().SetHL(false);
            lastLuckyT = t;
        }).AddTo(this);

        currLuckyItemValue = new List<float>();

        // Swaps the two images once per second, starting after one second, to make a blinking
        // effect.
        Observable.Timer(TimeSpan.FromSeconds(1d), TimeSpan.FromSeconds(1d)).Subscribe(_ =>
        {
            if (imgRigth1.activeSelf)
            {
                imgRigth1.SetActive(false);
                imgRigth2.SetActive(true);
            }
            else
            {
                imgRigth1.SetActive(true);
                imgRigth2.SetActive(false);
            }
        }).AddTo(this);

        UpdateUI();

        // Each bubble's action refreshes the UI after a one-second delay.
        for (int i = 0; i < paopaos.Count; i++)
        {
            paopaos[i].SetAction(() =>
            {
                Observable.Timer(TimeSpan.FromSeconds(1d)).Subscribe(__ =>
                {
                    UpdateUI();
                });
            });
        }
    }

    /// <summary>
    /// Opens the withdraw popup and closes the big-prize popup.
    /// </summary>
    private void OnWD()
    {
        UIManager.Instance.ShowPopUp<WithdrawUI>("");
        bigPopup.gameObject.SetActive(false);
    }

    /// <summary>
    /// Closes the cash popup only; the cash was already added when it opened.
    /// </summary>
    private void OnGet()
    {
        cashPopup.gameObject.SetActive(false);
    }

    public override void Show()
    {
        base.Show();
        UpdateUI();
        UmengDisMgr.Instance.CountOnNumber("cjtx_show");
        Singleton<AdControl>.Instance.ShowBanner();
    }

    void UpdateUI()
    {
        currLuckyConfig = GameData.Instance.currDrawConfig;
        SetItemValue();
        SetItem();
        var lv = GameData.Instance.LuckyWard;
        // The check reduces to LuckySurplus <= 0; e.g. LuckyWard 5 and surplus 2 gives 3 >= 5, so
        // the button stays disabled.
        if ((lv- GameData.Instance.LuckySurplus) >= lv)
        {
            btnLucky.interactable = true;
        }
        else
        {
            btnLucky.interactable = false;
        }

        // Cash is shown against a 0.3 target and capped at 1; e.g. 0.15 gives a half bar and
        // "50%".
        float p = GameData.Instance.GetReturnCash() / 0.3f;
        if (p > 1f) p = 1f;
        imgPro.fillAmount = p;
        txtPro.text = $"{(p * 100).ToString("f0")}%";

        CheckLimitTime(GameData.Instance.LuckySurplus);
    }

    private Tween twen;

    void CheckLimitTime(int c = 0)
    {
        // Kills any running countdown so repeated UpdateUI calls don't stack tweens that write the
        // same text.
        if (twen != null && twen.IsPlaying())
            twen.Kill();
        var ts = (GameData.Instance.localData.startLuckyTime - DateTime.Now);
        // Once the deadline has passed, the hint only shows how many questions remain.
        if (ts.TotalSeconds <= 0)
        {
            txtHint.text = $"还需答对{c}题可提现";
            return;
        }
        float time = (float)ts.TotalSeconds;
        // Tweens the remaining seconds down to 0 over the same number of seconds, so time tracks
        // real seconds left; e.g. 125 displays as 02:05.
        twen = DOTween.To(() =>
        {
            return time;
        },
       x =>
       {
           time = x;
       }, 0, time).SetEase(Ease.Linear).OnUpdate(() =>
       {
           txtHint.text = $"本次提现机会，均可随机抽取一次提现金额，本次提现机会即将失效，剩余 <color=#ffab31>{((int)time / 60).ToString("d2")}:{((int)time % 60).ToString("d2")}</color>";
       }).OnComplete(() =>
       {
           txtHint.text = $"还需答对{c}题可提现";
       });
    }

    void OnClose()
    {
        UIManager.Instance.Hide<LuckyUI>();
    }

    void OnLucky()
    {
        // All draw logic runs inside the rewarded-ad callback.
        Singleton<AdControl>.Instance.ShowRwAd("cjtx_video", () =>
        {
        // Both buttons stay disabled until the result blink finishes.
        btnLucky.interactable = false;
        btnClose.interactable = false;

        SetItemValue();

        int target;
        float luckyReward = GameData.Instance.GetReturnCash();

        // Cash at or above Item1 is snapped down to the highest of Item6, Item3 or Item1 it
        // reaches, and the slot is the first one holding that value.
        if (luckyReward >= currLuckyConfig.Item1)
        {
            if (luckyReward >= currLuckyConfig.Item6)
            {
                luckyReward = currLuckyConfig.Item6;
            }
            else if (luckyReward >= currLuckyConfig.Item3)
            {
                luckyReward = currLuckyConfig.Item3;

            }
            else
            {
                luckyReward = currLuckyConfig.Item1;
            }

            target = currLuckyItemValue.FindIndex(x => x == luckyReward) + 1;
        }
        else
        {
            // Next(100) returns 0–99: 0–33 picks Item8, 67–99 picks slot 4 and 34–66 picks slot 2.
            int i = random.Next(100);
            if (i <= 33)
            {
                luckyReward = currLuckyConfig.Item8;
                target = currLuckyItemValue.FindIndex(x => x == luckyReward) + 1;
            }
            else if (i > 66)
            {
                // Truncated to a whole number; e.g. RMB 12.7 gives 62.
                luckyReward = (int)(GameData.Instance.RMB + 50);
                target = 4;
            }
            else
            {
                luckyReward = GameData.Instance.GetVideoReward();
                target = 2;
            }

            // When no lucky withdrawal has happened yet, this overrides the random pick with slot
            // 4.
            if (GameData.Instance.localData.luckyWithdrawTimes == 0)
            {
                luckyReward = (int)(GameData.Instance.RMB + 50);
                target = 4;
            }
        }
        AudioController.Play("Lottery");
        LotteryAni.PlayOrderSkipAni(listItems, target, Ease.InOutQuad, 5, luckyTime, delegate { lastLuckyT.GetComponent<LuckyItem>().OnBlink(delegate
        {

                btnLucky.interactable = true;
                btnClose.interactable = true;
            // Slots 1, 3 and 6 go through a withdrawal; the draw is recorded only on success, but
            // the UI refreshes either way.
            if (target == 1 || target == 6 || target == 3)
            {
                var rKey = GameData.Instance.GetRepetitionKey(luckyReward);
                WithdrawFeedback.Instance.Withdraw(luckyReward, rKey, GameData.Instance.OnLuckyWD, delegate (bool b)
                {
                    if (b)
                    {
                            GameData.Instance.UpdateLucky(true);
                            UmengDisMgr.Instance.CountOnNumber("cjtx_tx", $"抽奖次数:{GameData.Instance.LuckyTimes.ToString()},提现金额:{luckyReward}");
                    }
                    UpdateUI();
                });
            }
            else
            {
                    GameData.Instance.UpdateLucky(true);

                // Slots 4 and 8 grant a temporary withdrawal chance and show the big popup; other
                // slots add cash directly.
                if (target == 8 || target == 4)
                {
                    bigPopup.gameObject.SetActive(true);
                    txtBig.text = $"{luckyReward}元提现机会";
                        txtHint2.text = $"距离下次抽奖还需答对<color=#feac2e><size=42>{GameData.Instance.LuckySurplus}</size></color>题";
                        GameData.Instance.AddTemporary(luckyReward);
                }
                else
                {
                    cashPopup.gameObject.SetActive(true);
                    txtAdd.text = $"+{luckyReward.ToString("f2")}元";
                    GameData.Instance.RMB += luckyReward;
                }
                UpdateUI();
            }
        });
        });
            // Logged as soon as the ad completes, before the spin finishes.
            UmengDisMgr.Instance.CountOnNumber("cjtx_cj", GameData.Instance.LuckyTimes.ToString());
        }, null, null);
    }

    /// <summary>
    /// Rebuilds the list in Item1..Item8 order so index + 1 matches the slot number.
    /// </summary>
    void SetItemValue()
    {
        if (currLuckyItemValue == null)
            currLuckyItemValue = new List<float>();
        currLuckyItemValue.Clear();
        currLuckyItemValue.Add(currLuckyConfig.Item1);
        currLuckyItemValue.Add(currLuckyConfig.Item2);
        currLuckyItemValue.Add(currLuckyConfig.Item3);
        currLuckyItemValue.Add(currLuckyConfig.Item4);
        currLuckyItemValue.Add(currLuckyConfig.Item5);
        currLuckyItemValue.Add(currLuckyConfig.Item6);
        currLuckyItemValue.Add(currLuckyConfig.Item7);
        currLuckyItemValue.Add(currLuckyConfig.Item8);
    }

    void ShowText(string v)
    {
        GameManager.instance.ShowText(v);
    }

    /// <summary>
    /// Reads one value per item, so it relies on listItems having no more entries than the eight
    /// values.
    /// </summary>
    void SetItem()
    {
        for (int i = 0; i < listItems.Count; i++)
        {
            listItems[i].GetComponent<LuckyItem>().SetValue(currLuckyItemValue[i]);
        }
    }

    /// <summary>
    /// Hides the banner that Show displayed.
    /// </summary>
    public override void Hide()
    {
        base.Hide();
        Singleton<AdControl>.Instance.HideBanner();
    }
}
