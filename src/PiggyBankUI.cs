/*
 * Reads all its figures from PiggyBankData whenever UpdateUI runs, which happens on Show and after
 * each withdrawal reply, so the panel keeps no state of its own. A withdrawal goes through
 * WithdrawFeedback with the current key row's amount, and only a success moves the bank on to its
 * next row.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the piggy bank's deposit against the full amount and withdraws its money once full.
/// </summary>
public class PiggyBankUI : UIBase
{
    public Button btnWD;
    public Button btnClose;
    public Text txtDeposit;
    public Text txtMoney;
    public Image imgPro;

    void Start()
    {
        btnWD.onClick.AddListener(OnWD);
        btnClose.onClick.AddListener(OnClose);
    }

    public override void Show()
    {
        base.Show();
        UpdateUI();
    }

    void UpdateUI()
    {
        var data = PiggyBankData.Instance;
        int full = data.FullDeposit;
        txtDeposit.text = string.Format("{0}/{1}", data.pigData.deposit, full);
        txtMoney.text = string.Format("存满{0}只小猪可提现{1}元", full, data.GetKeys().money);
        // The cast avoids integer division: a deposit of 30 out of 50 fills 0.6.
        imgPro.fillAmount = (float)data.pigData.deposit / full;
        btnWD.interactable = data.IsFull;
    }

    void OnWD()
    {
        var data = PiggyBankData.Instance;
        if (!data.IsFull)
        {
            return;
        }
        var keys = data.GetKeys();
        // Parsed with the invariant culture so "0.3" reads as 0.3 under any locale; text that is
        // not a number throws.
        float money = float.Parse(keys.money, CultureInfo.InvariantCulture);
        // The record callback stores the key, the current time, the amount and the state.
        WithdrawFeedback.Instance.Withdraw(money, keys.key, (k, r, s) => GameData.Instance.AddWDRecord(k, DateTime.Now.ToString(), r, s), b =>
        {
            if (b)
            {
                data.OnWithdrawn();
            }
            UpdateUI();
        });
    }

    void OnClose()
    {
        UIManager.Instance.Hide<PiggyBankUI>();
    }
}
