/*
 * A daily sign-in panel with a row of day items. Show refreshes the items and shows a banner.
 * Pressing sign-in when today is already recorded only shows a toast. Otherwise it plays a
 * rewarded video and, in the callback, reads the SiginConfig row for the next day. A row whose Key
 * is longer than one character, reached before day 7, goes through a withdrawal that counts the
 * day only on success. Any other row opens a reward popup and counts the day at once. Counting a
 * day stores the login time and closes the panel.
 */
using EasyExcelGenerated;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SiginUI : UIBase
{
    public Button btnSigin;
    public Button btnClose;
    public List<GameObject> list;
    public Transform effet;

    void Start()
    {
        btnClose.onClick.AddListener(OnClose);
        btnSigin.onClick.AddListener(OnSigin);
        ShowAD();
    }

    public override void Show()
    {
        base.Show();
        effet.gameObject.SetActive(true);
        UpdateUI();
        UmengDisMgr.Instance.CountOnNumber("daily_show", null);
        Util.Singleton<AdControl>.Instance.ShowBanner();
    }
    #region 点击

    public void OnClose()
    {
        UIManager.Instance.Hide<SiginUI>();
        HintAD();
    }

    private void OnSigin()
    {
        if (GameData.Instance.IsDaySigin())
        {
            GameManager.instance.ShowText("今日已签到！");
        }
        else
        {
            Util.Singleton<AdControl>.Instance.ShowRwAd("daily_video", () =>
            {
                // The row id is the day about to be signed, so SiginTimes 0 reads row 1.
                var k = ConfigMgr.Instance.mConfigData.Get<EasyExcelGenerated.SiginConfig>(GameData.Instance.SiginTimes + 1);
                if (k.Key.Length > 1 && GameData.Instance.SiginTimes < 7)
                {
                    WithdrawFeedback.Instance.Withdraw(k.VideoReward, k.Key, GameData.Instance.OnLuckyWD,
                        (b) =>
                        {
                            if (b)
                            {
                                GameData.Instance.SiginTimes += 1;
                                GameData.Instance.SiginDataTime = GameData.Instance.loginTime.ToString();
                                UpdateUI();
                                OnClose();
                            }
                        });
                }
                else
                {
                    var win = UIManager.Instance.ShowPopUp<AcquisitionRedUI>("");
                    float v = k.VideoReward / 10000f;
                    // Amounts under 1 are shown as 0.1: 5000 gives 0.5 and becomes 0.1, while
                    // 20000 stays 2.
                    if (v < 1)
                    {
                        v = 0.1f;
                    }
                    if (k.Key.Length > 1)
                    {
                        win.OnOpen(v, true);
                    }
                    else
                    {
                        win.OnOpen(v, false);
                    }
                    GameData.Instance.SiginTimes += 1;
                    GameData.Instance.SiginDataTime = GameData.Instance.loginTime.ToString();
                    UpdateUI();
                    OnClose();
                }
                // This is logged as soon as the video finishes, before any withdrawal result
                // arrives.
                UmengDisMgr.Instance.CountOnNumber("daily_suc", null);
            });
        }
    }
    #endregion
    void UpdateUI()
    {
        for (int i = 0; i < list.Count; i++)
        {
            ItemRenderer(i, list[i]);
        }
        if (GameData.Instance.IsDaySigin())
        {
            btnSigin.interactable = false;
        }
    }

    void ItemRenderer(int id, GameObject item)
    {
        var siginTimes = GameData.Instance.SiginTimes;
        // The count wraps only above 7, into 1..7: 7 and 14 mask all seven items, 8 masks one.
        if (siginTimes > 7)
        {
            siginTimes = (siginTimes - 1) % 7 + 1;
        }
        // The mask is cleared first, so an item that leaves the taken range does not keep it.
        item.transform.Find("imgMask").gameObject.SetActive(false);

        // With siginTimes 3, items 0 to 2 are masked as taken. Item 3 is the current target and
        // gets the effect unless today is already signed. Items from 4 up hide their check mark.
        if (siginTimes < id)
        {
            item.transform.Find("imgCheck").gameObject.SetActive(false);
        }
        else if (siginTimes == id)
        {
            if (!GameData.Instance.IsDaySigin())
            {
                effet.position = item.transform.position;
            }
        }
        else
        {
            item.transform.Find("imgMask").gameObject.SetActive(true);
        }
    }

    public override void Hide()
    {
        base.Hide();
        effet.gameObject.SetActive(false);
        Util.Singleton<AdControl>.Instance.HideBanner();
    }

    void ShowAD()
    {

    }

    void HintAD()
    {

    }
}
