/*
 * A lucky-draw panel that shows a growing crowd of simulated players. While the panel is shown,
 * Update adds between min and max players every addInv seconds, up to maxPlayer. AddHead creates
 * one avatar per added player and updates the count text. Once the avatar row is wider than 800
 * units, the scroll view drifts toward its right end. Open plays a rewarded video, passes the
 * current player count and the video reward to RobRedUI, and spends one try.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class SpellLuckUI : UIBase
{
    public Text txtAllPeople;
    public Text txtSpellLuckyTimes;
    public Button btnOpen;
    public Button btnClose;
    public ScrollRect scroll;
    [Header("拼手气玩家上限")]
    public int maxPlayer = 999;
    [Header("增加玩家间隔")]
    public float addInv = 1f;
    [Header("增加玩家最小每次")]
    public int min = 1;
    [Header("增加玩家最大每次")]
    public int max = 1;
    [Header("拼手气玩家刷新间隔(秒)")]
    public float updatePlayerTime = 60f;
    public GameObject head;
    public RectTransform content;

    private int currPlayers;
    private bool isOpen;
    private float currt;
    private DateTime closeTime = DateTime.MinValue;
    private System.Random random = new System.Random();
    private List<Transform> headList;
    private SpriteAtlas locality;
    private bool isDrag;
    private float speed = 0.05f;
    private float startTime;

    void Start()
    {
        btnOpen.onClick.AddListener(OnOpen);
        btnClose.onClick.AddListener(OnClose);
        headList = new List<Transform>();
        // closeTime stays DateTime.MinValue in this class, so the elapsed time is far above
        // updatePlayerTime and the count starts at 0.
        if ((float)(DateTime.Now - closeTime).TotalSeconds > updatePlayerTime)
        {
            currPlayers = 0;
        }
        if (locality == null)
        {
            locality = Resources.Load<SpriteAtlas>("locality");
        }
    }
    #region 点击事件

    private void OnClose()
    {
        UIManager.Instance.Hide<SpellLuckUI>();
    }

    private void OnOpen()
    {
        Util.Singleton<AdControl>.Instance.ShowRwAd("psq_hb_video", () =>
        {
            var win = UIManager.Instance.ShowPopUp<RobRedUI>("");
            win.SpellLuckyOpen(currPlayers, GameData.Instance.GetVideoReward());
            UIManager.Instance.Hide<SpellLuckUI>();
            GameData.Instance.SpellLuckTimes -= 1;
            UmengDisMgr.Instance.CountOnNumber("psq_hb_get", null);
        });
    }

    #endregion

    void MoveScroll()
    {
    }

    void AddHead(int add)
    {
        for (int i = 0; i < add; i++)
        {
            var obj = GameObject.Instantiate(head, content);
            obj.transform.Find("imgHead").GetComponent<Image>().sprite = locality
                .GetSprite($"本地群头像 ({random.Next(101)})");
            headList.Add(obj.transform);
        }
        txtAllPeople.text = "当前共有<color=#47e54a>" + currPlayers + "</color>位拼手气玩家参与";
        if (!isDrag)
        {
            if (content.sizeDelta.x > 800)
            {
                isDrag = true;
            }
        }
        // Show disables Open while nobody has joined, and the first added player turns it back on.
        if (!btnOpen.interactable)
        {
            btnOpen.interactable = true;
        }
    }

    void Update()
    {
        if (isOpen)
        {
            if (currPlayers < maxPlayer)
            {
                currt += Time.deltaTime;
                if (currt >= addInv)
                {
                    currt = 0;
                    // Adds min to max players, both included, so min = max = 1 always adds 1. A max
                    // below min throws ArgumentOutOfRangeException.
                    int addValue = random.Next(min, max + 1);
                    currPlayers += addValue;
                    // The count is clamped to the limit, e.g. 998 plus 3 becomes 999 with the
                    // default maxPlayer.
                    if (currPlayers > maxPlayer)
                    {
                        currPlayers = maxPlayer;
                    }
                    AddHead(addValue);
                }
            }
        }

        if (isDrag)
        {
            startTime += Time.deltaTime;
            // Each frame moves a small share of the remaining distance: at 60 fps the factor is
            // about 1/60 × 0.05 ≈ 0.00083, so the drift is slow. isDrag clears only when the
            // position equals exactly 1.
            scroll.horizontalNormalizedPosition = Mathf.Lerp(scroll.horizontalNormalizedPosition, 1, Time.deltaTime * speed);
            if (scroll.horizontalNormalizedPosition == 1)
            {
                isDrag = false;
            }
        }
    }

    public override void Show()
    {
        base.Show();
        isOpen = true;
        txtSpellLuckyTimes.text = "拼手气剩余次数：<color=#47e54a>" + GameData.Instance.SpellLuckTimes + "</color>";
        AudioController.Play("Hongbao");
        if (currPlayers <= 0)
        {
            btnOpen.interactable = false;
        }
        UmengDisMgr.Instance.CountOnNumber("psq_hb_show", null);
        Util.Singleton<AdControl>.Instance.ShowBanner();
    }

    public override void Hide()
    {
        base.Hide();
        // Growth pauses while hidden, but currPlayers and the created avatars remain for the next
        // Show.
        isOpen = false;
        Util.Singleton<AdControl>.Instance.HideBanner();
    }
}
