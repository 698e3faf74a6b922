/*
 * Displays the result of grabbing a red packet: the amount won, the balance, a piggy-bank bonus
 * and rows showing who got how much. OnOpen fills the rows for a chat-room grab, and
 * SpellLuckyOpen fills them for a grab split into num shares. Both call UpdateUI first. The reward
 * is credited only when OnClose runs, which also applies the piggy-bank bonus, fires the caller's
 * callback and ends the first-run guide. Rows are instantiated under Content from the redItem
 * template, tracked in items and destroyed in Hide.
 */
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using static ChatRoomData;
using UnityEngine.U2D;

public class RobRedUI : UIBase
{
    public Button btnBack;
    public Button btnWD;

    public Text txtRedIcon;
    public Text txtName;
    public Text txtHave;
    public Text txtPro;
    public Text txtPigAdd;
    public Image imgHead;
    public Image imgPro;
    public Image imgPro2;
    public Image imgPing;
    public Transform pig;

    public Transform Content;
    public Transform redItem;

    /// <summary>
    /// Amount won in the current opening; added to GameData.RMB only in OnClose.
    /// </summary>
    private float reward;
    private int configid = 0;
    /// <summary>
    /// Bonus read by UpdateUI and handed to the piggy bank on close.
    /// </summary>
    private int pigadd = 0;

    private System.Action closeCallback;

    private float startValue;
    private float addValue;

    private float extraValue;

    UIGuidePanel guide;
    SpriteAtlas locality;

    private void Start()
    {        
        btnBack.onClick.AddListener(OnClose);
        btnWD.onClick.AddListener(OnWD);
        pig.GetComponent<Button>().onClick.AddListener(OnPig);
        if (locality == null)
        {
            locality = Resources.Load<SpriteAtlas>("locality");
        }
    }


    private void OnPig()
    {
        UIManager.Instance.ShowPopUp<PiggyBankUI>();
        CloseGuide();
    }

    private void OnWD()
    {
        UIManager.Instance.ShowPopUp<WithdrawUI>();
        CloseGuide();
    }
    
    private void OnClose()
    {
        // Writing false then true makes the value go through a change even when it was already
        // true.
        GameData.Instance.NeedShowRed.Value = false;
        GameData.Instance.NeedShowRed.Value = true;

        GameData.Instance.RMB += reward;
        // The pig button is visible only when UpdateUI found a positive bonus, so the bonus is
        // applied only then.
        if (pig.gameObject.activeSelf)
        {
            GameData.Instance.NeedShowPig.Value = false;
            GameData.Instance.NeedShowPig.Value = true;
            PiggyBankData.Instance.UpdatePiggyBank(pigadd);
        }
        
        UIManager.Instance.Hide<RobRedUI>();

        if (closeCallback != null)
        {
            closeCallback.Invoke();
        }

        CloseGuide();
    }


    /// <summary>
    /// Finishes the first-run guide once: marks it done, saves, and starts red-packet sending.
    /// Later calls skip everything because isGuide is then true.
    /// </summary>
    private void CloseGuide()
    {
        if (!ChatRoomData.Instance.data.isGuide)
        {
            UIManager.Instance.Hide<UIGuidePanel>();
            ChatRoomData.Instance.data.isGuide = true;
            ChatRoomData.Instance.SavaData();
            ChatRoomData.Instance.StartSendRed();
        }
    }

    public override void Show()
    {
        base.Show();
        // Removes rows left from a previous opening; Unity destroys them at the end of the frame.
        for (int i = 0; i < Content.childCount; i++)
        {
            Destroy(Content.GetChild(i).gameObject);
        }



        AudioController.Play("Congratulation");
    }
    System.Random random = new System.Random();
    private List<float> currAdds = new List<float>();
    private List<Transform> items = new List<Transform>();
    public void OnOpen(float voucher,float add,int id, System.Action closeCb)
    {
        // Loads the atlas on demand in case Start has not yet run.
        if (locality == null)
        {
            locality = Resources.Load<SpriteAtlas>("locality");
        }
        imgPing.gameObject.SetActive(false);
        this.reward = add;
        this.configid = id;
        closeCallback = closeCb;
        UpdateUI();
        List<float> list = new List<float>();
        for (int i = 0; i < 4; i++)
        {
            // Each other share lies between half and one and a half of add, in whole cents. For
            // example, add 2.00 gives Next(100, 300)/100, so 1.00 to 2.99. A tiny add such as 0.01
            // gives Next(0, 1), which is always 0.
            list.Add(random.Next((int)(add * 50), (int)(add * 150)) / 100f);
        }
        list.Insert(0, add);
        // The descending sort puts the largest share at index 0, which gets the best mark.
        list.Sort((float x, float y) => { return y.CompareTo(x); });
        // The player's row is the first that holds add; another share of that value is another
        // player's.
        int self = list.IndexOf(add);
        // Locality rooms show five rows, with the player's row at self and random users elsewhere.
        // Other rooms show only the player's row, without the best mark.
        if (ChatRoomData.Instance.currRoomType == RoomType.Locality)
        {
            for (int i = 0; i < 5; i++)
            {
                bool isBest = false;
                if (i == 0)
                {
                    isBest = true;
                }

                if (i == self)
                {
                    AddItem(WeChatContral.Instance.UserName.Value, WeChatContral.Instance.UserUrl_sprite.Value, add, isBest);
                }
                else
                {
                    var user = ChatRoomData.Instance.GetRandomUser();

                    var sprite = locality.GetSprite(user.head);
                    AddItem(user.name, sprite, list[i], isBest);
                }
            }
        }
        else
        {
            AddItem(WeChatContral.Instance.UserName.Value, WeChatContral.Instance.UserUrl_sprite.Value, add);
        }

        if (ChatRoomData.Instance.currRoomType == RoomType.Family)
        {
            var config = ChatRoomData.Instance.familyConfigs[id];
            if (config != null)
            {
                txtName.text = string.Format("{0}", config.name);
                imgHead.sprite = locality.GetSprite(config.head);
            }
        }
        else
        {
            // The index check leaves the previous name and head in place when id is beyond the
            // record list.
            if(ChatRoomData.Instance.data.localityRecord.Count > id)
            {
                var data = ChatRoomData.Instance.data.localityRecord[id];
                if (data !=null)
                {
                    txtName.text = string.Format("{0}", data.name);
                    imgHead.sprite = locality.GetSprite(data.head);
                }
            }
        }

        // Until the guide is done, a finger points at the back button, whose OnClose then finishes
        // the guide.
        if (!ChatRoomData.Instance.data.isGuide)
        {
            guide = UIManager.Instance.ShowPopUp<UIGuidePanel>();
            guide.transform.SetSiblingIndex(guide.transform.parent.childCount - 1);
            guide.CloseGuideView();
            guide.hintObj.SetActive(false);
            guide.StartFingerAnim(btnBack.transform);
        }
    }

    public void SpellLuckyOpen(int num,float add)
    {
        if (locality == null)
        {
            locality = Resources.Load<SpriteAtlas>("locality");
        }
        txtName.text = string.Format("{0}", WeChatContral.Instance.UserName.Value);
        imgHead.sprite = WeChatContral.Instance.UserUrl_sprite.Value;
        this.reward = add;
        UpdateUI();
        imgPing.gameObject.SetActive(true);
        List<float> list = new List<float>();
        float share = 0f;
        for (int i = 0; i < num - 1; i++)
        {
            // Each other share is drawn below reward at four-decimal resolution. For example,
            // reward 1.5 gives Next(15000)/10000, so 0.0000 to 1.4999. For a positive reward every
            // share is below add, so after the sort the player's row is at index 0 and marked
            // best.
            share = random.Next((int)(this.reward * 10000)) / 10000f;
            
            list.Add(share);
        }
        list.Insert(0, add);
        list.Sort((float x, float y) => { return y.CompareTo(x); });
       for (int i = 0; i < num; i++)
            {
                bool isBest = false;
                if (i == 0)
                {
                    isBest = true;
                }

            // Matches by value, so any row whose amount equals add shows the player.
            if (list[i] == add)
            {
                AddItem2(WeChatContral.Instance.UserName.Value, WeChatContral.Instance.UserUrl_sprite.Value, add, isBest);
            }
            else
            {
                var user = ChatRoomData.Instance.GetRandomUser();

                var sprite = locality.GetSprite(user.head);
                AddItem2(user.name, sprite, list[i], isBest);
            }
            }       
    }

    private void UpdateUI()
    {

        // Two decimals with a smaller unit suffix set by a rich-text size tag; for example, 1.5
        // shows as 1.50.
        txtRedIcon.text = string.Format("{0}<size=36>元</size>", reward.ToString("f2"));
        // Shows the balance before this reward, since RMB is increased only on close.
        txtHave.text = string.Format("当前余额为{0}元", GameData.Instance.RMB.ToString("f2"));  

        pigadd = PiggyBankData.Instance.GetPigIcon();


        // A positive bonus shows the pig button with a "+n" label, such as +3; zero or less hides
        // it.
        if (pigadd>0)
        {
            pig.gameObject.SetActive(true);
            txtPigAdd.text = string.Format("+{0}", pigadd);
        }
        else
        {
            pig.gameObject.SetActive(false);
        }
    }

    private void AddItem2(string name, Sprite head, float add, bool isBest = false)
    {
        var obj = GameObject.Instantiate(redItem.gameObject, Content);
        obj.transform.Find("txtName").GetComponent<Text>().text = name;
        obj.transform.Find("txtGet").GetComponent<Text>().text = add.ToString("f2") + "元";
        obj.transform.Find("head").GetComponent<Image>().sprite = head;
        if (isBest)
        {
            obj.transform.Find("txtBest").gameObject.SetActive(true);
        }

        items.Add(obj.transform);
    }
    /// <summary>
    /// Instantiates a row from the redItem template under Content. The template needs children
    /// named txtName, txtGet, head and txtBest.
    /// </summary>
    private void AddItem(string name, Sprite head, float add, bool isBest = false)
    {
        var obj = GameObject.Instantiate(redItem.gameObject, Content);
        obj.transform.Find("txtName").GetComponent<Text>().text = name;
        obj.transform.Find("txtGet").GetComponent<Text>().text = add.ToString("f2") + "元";
        obj.transform.Find("head").GetComponent<Image>().sprite = head;
        if (isBest)
        {
            obj.transform.Find("txtBest").gameObject.SetActive(true);
        }

        items.Add(obj.transform);
    }

    public override void Hide()
    {
        base.Hide();

        // Destroys the rows built since the last Hide and empties the list, so the next opening
        // starts with none.
        for (int i = 0; i < items.Count; i++)
        {
            Destroy(items[i].gameObject);
        }
        items.Clear();
    }

}
