/*
 * Shows the red-packet opening popup and reports the player's choice through a callback. ShowUI
 * must run first. It stores the callback and fills the sender's head and name from the family
 * config or the locality record. While the guide is unfinished, it shows a fixed sender instead
 * and points a guide finger at the open button. The open and close buttons both hide the popup and
 * the guide, then call the callback with true or false.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.U2D;
using static ChatRoomData;

public class OpenUI : UIBase
{
    public Image imgHead;    
    public Button btnOpen;
    public Button btnClose;
    public Text txtName;


    /// <summary>
    /// Set by ShowUI and invoked by both buttons, so it is null if a button is clicked before
    /// ShowUI has run.
    /// </summary>
    private System.Action<bool> back;
    UIGuidePanel guide;

    private void Start()
    {
        btnClose.onClick.AddListener(OnClose);
        btnOpen.onClick.AddListener(OnOpen);

        // Counts a show event whose key depends on the room type; other room types count nothing.
        if (ChatRoomData.Instance.currRoomType == RoomType.Family)
        {
            UmengDisMgr.Instance.CountOnNumber("chat_jzqhb_show");
        }
        if (ChatRoomData.Instance.currRoomType == RoomType.Locality)
        {
            UmengDisMgr.Instance.CountOnNumber("chat_bdqhb_show");
        }
    }

    private void OnOpen()
    {
        UIManager.Instance.Hide<OpenUI>();

        if (!ChatRoomData.Instance.data.isGuide)
        {
            UIManager.Instance.Hide<UIGuidePanel>();
        }

        back(true);
    }
    private void OnClose()
    {
        if (!ChatRoomData.Instance.data.isGuide)
        {
            UIManager.Instance.Hide<UIGuidePanel>();
        }


        UIManager.Instance.Hide<OpenUI>();
        back(false);
    }
    public void ShowUI(System.Action<bool> cb, int id, SpriteAtlas atlas)
    {

        back = cb;

        if (ChatRoomData.Instance.currRoomType == RoomType.Family)
        {
            var config = ChatRoomData.Instance.familyConfigs[id];
            imgHead.sprite = Resources.Load<Sprite>("Family/" + config.head);
            txtName.text = config.name;
        }
        else
        {
            if (!ChatRoomData.Instance.data. isGuide)
            {
                imgHead.sprite = atlas.GetSprite("本地群头像 (0)");
                txtName.text = "红包福利官";
            }
            else
            {
                var data = ChatRoomData.Instance.data.localityRecord[id];
                imgHead.sprite = atlas.GetSprite(data.head);
                txtName.text = data.name;
            }
           
        }
        if (!ChatRoomData.Instance.data.isGuide)
        {
            guide = UIManager.Instance.ShowPopUp<UIGuidePanel>();

            // Moving the guide to the last sibling draws it above the other popups under the same
            // parent.
            guide.transform.SetSiblingIndex(guide.transform.parent.childCount - 1);
            guide.CloseGuideView();
            guide.hintObj.SetActive(false);
            guide.StartFingerAnim(btnOpen.transform);
        }
        AudioController.Play("Hongbao");
    }
    
}
