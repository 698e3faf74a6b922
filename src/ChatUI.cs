/*
 * Builds one chat room's rows from ChatRoomData's saved records each time OnShow is called, and
 * keeps them in items until the next OnShow destroys them. Each row is a clone of one of four
 * templates under Content, made by AddRow and then filled by AddMessage or AddRed. In the family
 * room, Update moves the story on one message per familyInterval and halts on an unclaimed red
 * envelope. In the local room the player can send text, and ChatRoomData's event appends new
 * records while the panel is open. A red envelope opens OpenUI, and only a confirmed open marks it
 * claimed, saves, and shows RobRedUI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using static ChatRoomData;

/// <summary>
/// Picks the title, the rows OnShow builds and whether the text box shows; Update only advances
/// anything for Family.
/// </summary>
public enum RoomType
{
    Family,
    Locality,
    System
}

/// <summary>
/// One chat group: the family story, the local group with its red envelopes and the player's
/// messages, or the system records. Rows are cloned from the left, right, red and system templates.
/// </summary>
public class ChatUI : UIBase
{
    /// <summary>
    /// Left rows are other people's messages on the left template; right rows are the player's own,
    /// on the right template.
    /// </summary>
    public enum enumChatMessageType
    {
        MessageLeft,
        MessageRight
    }

    public delegate void chatMessage(string text, enumChatMessageType messageType);
    /// <summary>
    /// Raised only from AddChatMessage, so rows built by OnShow or AddFamily, and the reply added
    /// in OnSend, do not raise it.
    /// </summary>
    public event chatMessage OnChatMessage;

    public Button btnBack;
    public Button btnSend;
    public Text txtTitle;
    public InputField input;
    public Transform Content;
    /// <summary>
    /// Row templates cloned by AddRow into Content. Red rows need txtName, head and btnRed/txtState
    /// children; left and right rows need txtName, head and txtContent; system rows need
    /// txtContent.
    /// </summary>
    public Transform left, right, red, system;

    /// <summary>
    /// Seconds of open family room between two story messages; the count pauses while an envelope
    /// waits to be claimed.
    /// </summary>
    [Header("家族群消息间隔(秒)")]
    public float familyInterval = 3f;

    private RoomType room;
    /// <summary>
    /// Rows this panel created; OnShow destroys them all before it rebuilds.
    /// </summary>
    private List<ChatItem> items = new List<ChatItem>();
    /// <summary>
    /// Sprite atlas for local-group heads, loaded on the first OnShow; AddChatMessage and OnSend
    /// also use it, so they need OnShow to have run first.
    /// </summary>
    private SpriteAtlas locality;
    /// <summary>
    /// Seconds since the last family message, reset by OnShow and by each advance.
    /// </summary>
    private float familyTick;

    void Start()
    {
        btnBack.onClick.AddListener(OnBack);
        btnSend.onClick.AddListener(OnSend);
        // Subscribed once; OnNewRed drops events that arrive while the panel is hidden or showing
        // another room.
        ChatRoomData.Instance.OnChatMessage += OnNewRed;
    }

    public void OnShow(RoomType type)
    {
        room = type;
        if (locality == null)
        {
            locality = Resources.Load<SpriteAtlas>("locality");
        }
        for (int i = 0; i < items.Count; i++)
        {
            Destroy(items[i].gameObject);
        }
        items.Clear();
        // Reset so a reopened family room waits a full interval before its next message.
        familyTick = 0;
        var data = ChatRoomData.Instance.data;
        // Only the local group accepts player messages.
        input.gameObject.SetActive(type == RoomType.Locality);
        btnSend.gameObject.SetActive(type == RoomType.Locality);
        if (type == RoomType.Family)
        {
            txtTitle.text = "相亲相爱一家人";
            // The bound is inclusive so the message the story is on is shown too: familyPro 4
            // builds rows 0 to 4.
            for (int i = 0; i <= data.familyPro; i++)
            {
                AddFamily(i);
            }
        }
        else if (type == RoomType.Locality)
        {
            txtTitle.text = "本地红包群";
            // The first visit opens on a red envelope, as the hall's guide promised.
            if (!data.isGuide && !data.localityRecord.Exists(x => x.type == 3 && !x.isGet))
            {
                // OpenUI shows the guide's envelope as the welfare officer's, so it is stored as his.
                var guideRed = ChatRoomData.Instance.GetRandomRed();
                guideRed.name = "红包福利官";
                guideRed.head = "本地群头像 (0)";
                ChatRoomData.Instance.SavaData();
            }
            // Each row's index is passed on, so its envelope can find and mark its own record
            // later.
            for (int i = 0; i < data.localityRecord.Count; i++)
            {
                AddLocality(data.localityRecord[i], i);
            }
        }
        else
        {
            txtTitle.text = "系统消息";
            for (int i = 0; i < data.systemRecord.Count; i++)
            {
                // systemRecord and systemRecord2 are read in step, so systemRecord2 needs at least
                // as many entries.
                var row = AddRow(system, ChatItem.enumChatItemType.LeftChatMessage,
                    string.Format("恭喜{0}提现{1}元成功", data.systemRecord[i], data.systemRecord2[i]));
                // AddRow fills no child, so the formatted line kept in row.text is copied into the
                // content text here.
                row.gameObject.transform.Find("txtContent").GetComponent<Text>().text = row.text;
            }
        }
    }

    /// <summary>
    /// The family story moves on one message at a time while the group is open, and waits at a
    /// red envelope until it is claimed.
    /// </summary>
    void Update()
    {
        if (room != RoomType.Family)
        {
            return;
        }
        var data = ChatRoomData.Instance.data;
        // The story's current step; while it is an envelope whose id is not yet in
        // familyRedRecord, the clock does not run.
        var current = ChatRoomData.Instance.familyConfigs[data.familyPro];
        if (current.type == 3 && !data.familyRedRecord.Contains(data.familyPro))
        {
            return;
        }
        // With familyInterval 3 at 60 frames a second, the next message comes after about 180
        // frames of open room.
        familyTick += Time.deltaTime;
        if (familyTick < familyInterval)
        {
            return;
        }
        familyTick = 0;
        int next = data.familyPro + 1;
        // The check below reads familyPro after this call, so it depends on SendMess having
        // recorded the move.
        ChatRoomData.Instance.SendMess(next);
        AddFamily(next);
        if (data.familyPro == 0)
        {
            // The story has reached its end and starts over, its red envelopes with it.
            data.familyRedRecord.Clear();
            ChatRoomData.Instance.SavaData();
            // After the wrap, the first message is shown again under the last row.
            AddFamily(0);
        }
    }

    void AddFamily(int id)
    {
        var config = ChatRoomData.Instance.familyConfigs[id];
        string userName = WeChatContral.Instance.UserName.Value;
        // XXX in a name or content stands for the player's name.
        string name = config.name.Replace("XXX", userName);
        Sprite head = Resources.Load<Sprite>("Family/" + config.head);
        // Type 3 is an envelope with no text, claimed by adding its id to familyRedRecord.
        if (config.type == 3)
        {
            AddRed(name, head, data => data.familyRedRecord.Contains(id), () =>
            {
                ChatRoomData.Instance.data.familyRedRecord.Add(id);
                ChatRoomData.Instance.SavaData();
            }, id);
            return;
        }
        string content = config.content.Replace("XXX", userName);
        // Type 2 replaces the text with a picture tag and type 4 prefixes a main-quest card tag;
        // other types show the text as it is.
        if (config.type == 2)
        {
            content = "【图片】";
        }
        else if (config.type == 4)
        {
            content = "【任务主线卡】" + content;
        }
        AddMessage(name, head, content, enumChatMessageType.MessageLeft);
    }

    void AddLocality(FamilyChatRecord record, int index)
    {
        // Type 3 is an envelope claimed through its isGet flag, the name XXX marks the player's
        // own message, and anything else comes from another member.
        if (record.type == 3)
        {
            AddRed(record.name, locality.GetSprite(record.head), data => data.localityRecord[index].isGet, () =>
            {
                ChatRoomData.Instance.data.localityRecord[index].isGet = true;
                ChatRoomData.Instance.SavaData();
            }, index);
        }
        else if (record.name == "XXX")
        {
            AddMessage(WeChatContral.Instance.UserName.Value, WeChatContral.Instance.UserUrl_sprite.Value, record.content, enumChatMessageType.MessageRight);
        }
        else
        {
            AddMessage(record.name, locality.GetSprite(record.head), record.content, enumChatMessageType.MessageLeft);
        }
    }

    /// <summary>
    /// A red envelope row: OpenUI first, then RobRedUI with its reward, claimed once.
    /// </summary>
    void AddRed(string name, Sprite head, Func<ChatData, bool> isGet, Action claim, int id)
    {
        var row = AddRow(red, ChatItem.enumChatItemType.LeftChatMessage, "【红包】");
        var t = row.gameObject.transform;
        t.Find("txtName").GetComponent<Text>().text = name;
        t.Find("head").GetComponent<Image>().sprite = head;
        var btn = t.Find("btnRed").GetComponent<Button>();
        var txtState = t.Find("btnRed/txtState").GetComponent<Text>();
        // isGet is read against the current data, here at build time and again on each tap, so a
        // row claimed after it was built still refuses a second claim.
        txtState.text = isGet(ChatRoomData.Instance.data) ? "红包已领取" : "领取红包";
        btn.onClick.AddListener(() =>
        {
            if (isGet(ChatRoomData.Instance.data))
            {
                GameManager.instance.ShowText("红包已领取");
                return;
            }
            // Claiming waits for OpenUI's answer; when it reports false nothing is marked and the
            // envelope can be tried again.
            UIManager.Instance.ShowPopUp<OpenUI>().ShowUI(b =>
            {
                if (!b)
                {
                    return;
                }
                // claim saves before RobRedUI opens, so the envelope stays claimed whatever
                // happens in that popup.
                claim();
                txtState.text = "红包已领取";
                UIManager.Instance.ShowPopUp<RobRedUI>().OnOpen(0, GameData.Instance.GetVideoReward(), id, null);
            }, id, locality);
        });
    }

    void AddMessage(string name, Sprite head, string content, enumChatMessageType type)
    {
        var row = AddRow(type == enumChatMessageType.MessageLeft ? left : right,
            type == enumChatMessageType.MessageLeft ? ChatItem.enumChatItemType.LeftChatMessage : ChatItem.enumChatItemType.RightChatMessage, content);
        var t = row.gameObject.transform;
        t.Find("txtName").GetComponent<Text>().text = name;
        t.Find("head").GetComponent<Image>().sprite = head;
        t.Find("txtContent").GetComponent<Text>().text = content;
    }

    ChatItem AddRow(Transform template, ChatItem.enumChatItemType type, string text)
    {
        var item = new ChatItem();
        item.itemType = type;
        item.text = text;
        item.time = DateTime.Now;
        item.gameObject = Instantiate(template.gameObject, Content);
        // Each row gets its own name (red3: the fourth row), so that each can be told and tapped.
        item.gameObject.name = template.name + items.Count;
        // Activated because a clone keeps the template's active state.
        item.gameObject.SetActive(true);
        items.Add(item);
        return item;
    }

    /// <summary>
    /// Adds a message on its side and tells the listeners.
    /// </summary>
    public void AddChatMessage(string text, enumChatMessageType messageType)
    {
        if (messageType == enumChatMessageType.MessageRight)
        {
            AddMessage(WeChatContral.Instance.UserName.Value, WeChatContral.Instance.UserUrl_sprite.Value, text, messageType);
        }
        else
        {
            // Left messages come from a random local member, whose head is taken from the locality
            // atlas.
            var user = ChatRoomData.Instance.GetRandomUser();
            AddMessage(user.name, locality.GetSprite(user.head), text, messageType);
        }
        OnChatMessage?.Invoke(text, messageType);
    }

    void OnSend()
    {
        // The text passes through FilterHelp before the blank check; a blank result leaves the
        // input as typed.
        string mes = FilterHelp.Instance.CheckStr(input.text);
        if (mes.Trim().Length == 0)
        {
            return;
        }
        input.text = "";
        AddChatMessage(mes, enumChatMessageType.MessageRight);
        // A null reply means no one answers.
        var reply = ChatRoomData.Instance.OnSendMess(mes);
        if (reply != null)
        {
            AddMessage(reply.name, locality.GetSprite(reply.head), reply.content, enumChatMessageType.MessageLeft);
        }
    }

    void OnNewRed(FamilyChatRecord record, int index)
    {
        // Events that arrive while hidden or in another room add nothing here; the next OnShow
        // rebuilds the room from localityRecord.
        if (gameObject.activeSelf && room == RoomType.Locality)
        {
            AddLocality(record, index);
        }
    }

    void OnBack()
    {
        UIManager.Instance.Hide<ChatUI>();
        // Setting false and then true makes the value change on every return, so a listener that
        // reacts only to changes still hears it.
        ChatRoomData.Instance.IsChatBack.Value = false;
        ChatRoomData.Instance.IsChatBack.Value = true;
    }
}
