/*
 * Panel that lists lines of text under Content, reusing the Text rows already there and cloning
 * more when needed; its confirm button hides the panel through UIManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UniRx;

public class ExplainUI : UIBase
{
    //确认按钮
    public Button btnSure;
    public Transform Content;


    protected void Start()
    {
        btnSure.onClick.AddListener(OnClose);
    }
    void OnClose()
    {
        UIManager.Instance.Hide<ExplainUI>();
    }


    /// <summary>
    /// Hides every row first so rows left from a longer list vanish; with 3 rows and 5 strings,
    /// rows 0 to 2 are reused and two clones of row 0 are added, so Content needs a first child
    /// with a Text.
    /// </summary>
    public void EnterPanelUpdate(List<string> mlist)
    {
        int count = Content.childCount;
        for (int i = 0; i < count; i++)
        {
            Content.GetChild(i).gameObject.SetActive(false);
        }
        for (int i = 0; i < mlist.Count; i++)
        {
            if (i < count)
            {
                Content.GetChild(i).gameObject.SetActive(true);
                Content.GetChild(i).GetComponent<Text>().text = mlist[i];
            }
            else
            {
                GameObject item = GameObject.Instantiate(Content.GetChild(0), Content, false).gameObject;
                item.GetComponent<Text>().text = mlist[i];
            }

        }
    }

}
