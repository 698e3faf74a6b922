/*
 * Chat hall screen with family, local and system group buttons; each opens ChatUI on its room and
 * records that room in ChatRoomData.currRoomType. UpdateUI fills the previews: while the guide is
 * unfinished it only shows a guide popup pointing at the local-group button; otherwise it shows
 * the newest unclaimed local red envelope and the family group's current scripted message. It
 * redraws on Start, on Show and whenever IsChatBack turns true, and the balance label follows
 * GameRmb. A timer flips the horizontal scroll between its two ends every five seconds, and OnMove
 * swaps the left and right markers when the scroll reaches either end.
 */
using EasyExcelGenerated;
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class ChatRoomUI : UIBase
{
    public Button btnBack, btnWD, btnBack2, btnWD2, btnFamily, btnLocal, btnSystem;
    public Text txtRmb;
    public ScrollRect scroll;
    public Transform left, right;
    /// <summary>
    /// Starting local positions of left and right, which OnMove swaps between.
    /// </summary>
    Vector3 l, r;
    private void Start()
    {
        btnBack.onClick.AddListener(OnBack);
        btnBack2.onClick.AddListener(OnBack);
        btnWD.onClick.AddListener(OnWD);
        btnWD2.onClick.AddListener(OnWD);
        btnFamily.onClick.AddListener(OnFamily);
        btnLocal.onClick.AddListener(OnLocal);
        btnSystem.onClick.AddListener(OnSystem);
        scroll.onValueChanged.AddListener(OnMove);

        // AddTo ends the subscription when this component is destroyed.
        GameData.Instance.GameRmb.Subscribe(rmb =>
        {
            txtRmb.text = $"{rmb.ToString("f2")}元";
        }).AddTo(this);
        txtRmb.text = $"{GameData.Instance.RMB.ToString("f2")}元";
        ChatRoomData.Instance.IsChatBack.Subscribe(isBack =>
        {
            if (isBack)
            {
                UpdateUI();
            }
        }).AddTo(this);
        // Captured once, before any swap, so the original layout can be restored.
        l = left.localPosition;
        r = right.localPosition;
        UpdateUI();
        UmengDisMgr.Instance.CountOnNumber("chat_show");
        Util.Singleton<AdControl>.Instance.HideBanner();
    }

    /// <summary>
    /// Seconds between automatic scroll flips.
    /// </summary>
    float invTime = 5;
    float tick;
    private void Update()
    {
        tick += Time.deltaTime;
        if (tick >= invTime)
        {
            tick = 0;
            // Content shifted left means the view is toward the right end, so it jumps to the left
            // end, and the next tick jumps back; starting at x 0, it goes 1, 0, 1 every five
            // seconds.
            if (scroll.content.localPosition.x < 0)
            {
                scroll.horizontalNormalizedPosition = 0;
            }
            else
            {
                scroll.horizontalNormalizedPosition = 1;
            }
        }
    }

    public override void Show()
    {
        base.Show();
        // A reopened hall reads the groups again (Start reads them the first time).
        UpdateUI();
    }

    public void UpdateUI()
    {
        //初次引导
        if (ChatRoomData.Instance.data.isGuide == false)
        {
            // Kept in the guide field so OnLocal and OnBack can close it; the early return leaves
            // both previews unset until the guide is done.
            guide = UIManager.Instance.ShowPopUp<UIGuidePanel>("");
            guide.ShowGuideView(btnLocal.GetComponent<RectTransform>());
            guide.StartFingerAnim(btnLocal.transform);

            guide.hintObj.SetActive(true);
            guide.hintObj.transform.position = btnLocal.transform.position + new Vector3(0f, -4f, 0f);
            guide.txtStr.text = $"欢迎来到<color=red><size=40>红包聊天群</size></color>，先进群<color=red><size=40>领红包</size></color>吧！";
            return;
        }

        var data = ChatRoomData.Instance.data;
        // New records are appended, so the last match is the newest unclaimed red envelope, and
        // its sender is shown.
        var t = data.localityRecord.FindAll(x => x.type == 3 && !x.isGet);
        if (t.Count > 0)
        {
            btnLocal.transform.Find("txtMessage").GetComponent<Text>().text = $"<color=red>有人@你</color>{t[t.Count - 1].name}:<color=red>【红包】</color>";
        }
        else
        {
            btnLocal.transform.Find("txtMessage").GetComponent<Text>().text = "";
        }

        int index = data.familyPro;
        // A negative saved progress falls back to the first family config.
        if (index < 0)
        {
            index = 0;
        }
        var itm = ChatRoomData.Instance.familyConfigs[index];
        var mes = itm.content;
        // "XXX" in a config's content or name stands for the player's own name.
        if (mes.Contains("XXX"))
        {
            mes = mes.Replace("XXX", WeChatContral.Instance.UserName.Value);
        }
        var name = itm.name;
        if (name.Contains("XXX"))
        {
            name = name.Replace("XXX", WeChatContral.Instance.UserName.Value);
        }
        var mesStr = $"{name}:{mes}";
        // Type 3 shows as a red envelope, 4 as a mission card and 2 as a picture; any other type
        // shows the text itself.
        if (itm.type == 3)
        {
            mesStr = $"{name}:<color=red>【红包】</color>";
        }
        else if (itm.type == 4)
        {
            mesStr = $"{name}:<color=black>【任务主线卡】</color>";
        }
        else if (itm.type == 2)
        {
            mesStr = $"{name}:<color=black>【图片】</color>";
        }
        btnFamily.transform.Find("txtMessage").GetComponent<Text>().text = mesStr;
    }

    public void OnPig()
    {
        UIManager.Instance.ShowPopUp<PiggyBankUI>("");
    }

    private void OnMove(Vector2 arg0)
    {
        // Normalized (0,0) is the left end, where the markers swap; (1,0) is the right end, where
        // they return. Any position in between leaves them as they are.
        if (arg0 == Vector2.zero)
        {
            left.localPosition = r;
            right.localPosition = l;
        }
        if (arg0 == Vector2.right)
        {
            left.localPosition = l;
            right.localPosition = r;
        }
    }

    private void OnSystem()
    {
        UIManager.Instance.ShowPopUp<ChatUI>("").OnShow(RoomType.System);
        ChatRoomData.Instance.currRoomType = RoomType.System;
    }

    UIGuidePanel guide;
    private void OnLocal()
    {
        // During the guide, the guide popup is closed before the local room opens.
        if (ChatRoomData.Instance.data.isGuide == false)
        {
            UIManager.Instance.Hide<UIGuidePanel>();
        }
        UIManager.Instance.ShowPopUp<ChatUI>("").OnShow(RoomType.Locality);
        ChatRoomData.Instance.currRoomType = RoomType.Locality;
    }

    private void OnFamily()
    {
        UIManager.Instance.ShowPopUp<ChatUI>("").OnShow(RoomType.Family);
        ChatRoomData.Instance.currRoomType = RoomType.Family;
    }

    private void OnWD()
    {
        UIManager.Instance.ShowPopUp<WithdrawUI>("");
    }

    private void OnBack()
    {
        UIManager.Instance.Hide<ChatRoomUI>();
        // Leaving the hall before finishing the guide also closes its popup, so it does not stay
        // on screen.
        if (ChatRoomData.Instance.data.isGuide == false)
        {
            UIManager.Instance.Hide<UIGuidePanel>();
        }
    }
}
