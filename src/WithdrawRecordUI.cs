/*
 * OnOpen rebuilds the list from scratch each time: the rows from the last call are destroyed, then
 * one clone of item per record is filled, in the records' order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lists the withdrawals: time, amount and state, one row each, cloned from the item row.
/// </summary>
public class WithdrawRecordUI : UIBase
{
    public Button btnClose;
    public Transform Content;
    public Transform item;

    /// <summary>
    /// Clones this panel made, kept so the next OnOpen can destroy them.
    /// </summary>
    private List<GameObject> rows = new List<GameObject>();

    void Start()
    {
        btnClose.onClick.AddListener(() => UIManager.Instance.Hide<WithdrawRecordUI>());
    }

    public void OnOpen(List<RecordsData> records)
    {
        for (int i = 0; i < rows.Count; i++)
        {
            Destroy(rows[i]);
        }
        rows.Clear();
        for (int i = 0; i < records.Count; i++)
        {
            var row = Instantiate(item.gameObject, Content);
            row.transform.Find("txtTime").GetComponent<Text>().text = records[i].time;
            row.transform.Find("txtRmb").GetComponent<Text>().text = records[i].rmb + "元";
            // State 1 reads as a success; any other value reads as pending.
            row.transform.Find("txtState").GetComponent<Text>().text = records[i].state == 1 ? "提现成功" : "处理中";
            rows.Add(row);
        }
    }
}
