using System.Collections.Generic;
using BayatGames.SaveGamePro;
using EasyExcelGenerated;
using UniRx;

/// <summary>
/// The piggy bank: pig icons from rewards add to its deposit until it is full, then its money can
/// be withdrawn and the next row of the piggy-bank sheets begins.
/// </summary>
public class PiggyBankData
{
    private static PiggyBankData mInstance;
    public static PiggyBankData Instance
    {
        get
        {
            if (mInstance == null)
            {
                mInstance = new PiggyBankData();
            }
            return mInstance;
        }
    }

    public class PigData
    {
        // 存入的小猪数
        public int deposit;

        // 已提现次数
        public int withdrawTimes;
    }

    public PigData pigData = new PigData();

    /// <summary>
    /// Holds the deposit, so every change notifies.
    /// </summary>
    public ReactiveProperty<int> PigRedIconUpdate = new ReactiveProperty<int>();

    /// <summary>
    /// Turns true when the bank becomes full.
    /// </summary>
    public ReactiveProperty<bool> PushPopup = new ReactiveProperty<bool>(false);

    private string pigKey = "pigData";

    public void InitData()
    {
        pigData = SaveGame.Load<PigData>(pigKey) ?? new PigData();
        PigRedIconUpdate.Value = pigData.deposit;
    }

    /// <summary>
    /// The section row for the withdrawals done so far; past the last row the last is reused.
    /// </summary>
    public PiggyBankSection GetSection()
    {
        List<PiggyBankSection> sections = ConfigMgr.Instance.GetCongigLsit<PiggyBankSection>();
        return sections.Find(x => x.type == pigData.withdrawTimes) ?? sections[sections.Count - 1];
    }

    /// <summary>
    /// The key row for the withdrawals done so far; past the last row the last is reused.
    /// </summary>
    public PiggBankKeys GetKeys()
    {
        List<PiggBankKeys> keys = ConfigMgr.Instance.GetCongigLsit<PiggBankKeys>();
        return keys.Find(x => x.id == pigData.withdrawTimes + 1) ?? keys[keys.Count - 1];
    }

    /// <summary>
    /// The deposit that fills the bank: the top of the row's last range.
    /// </summary>
    public int FullDeposit
    {
        get
        {
            int[] max = GetSection().max;
            return max[max.Length - 1];
        }
    }

    public bool IsFull
    {
        get { return pigData.deposit >= FullDeposit; }
    }

    /// <summary>
    /// Icons for the next reward: those of the range that holds the deposit, none once full.
    /// </summary>
    public int GetPigIcon()
    {
        PiggyBankSection section = GetSection();
        for (int i = 0; i < section.pigIcon.Length && !IsFull; i++)
        {
            if (pigData.deposit >= section.min[i] && pigData.deposit <= section.max[i])
            {
                return section.pigIcon[i];
            }
        }
        return 0;
    }

    public void UpdatePiggyBank(int add)
    {
        bool wasFull = IsFull;
        pigData.deposit += add;
        SaveData();
        PigRedIconUpdate.Value = pigData.deposit;
        if (!wasFull && IsFull)
        {
            PushPopup.Value = false;
            PushPopup.Value = true;
        }
    }

    /// <summary>
    /// After the bank's money is withdrawn, the next row starts from an empty bank.
    /// </summary>
    public void OnWithdrawn()
    {
        pigData.withdrawTimes++;
        pigData.deposit = 0;
        SaveData();
        PigRedIconUpdate.Value = pigData.deposit;
        PushPopup.Value = false;
    }

    public void SaveData()
    {
        SaveGame.Save(pigKey, pigData);
    }
}
