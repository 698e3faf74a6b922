using System.Collections.Generic;
using EasyExcel;

/// <summary>
/// Holds the Easy Excel data and this user's eCPM and LTV, which set the size of rewards.
/// </summary>
public class ConfigMgr : Util.Singleton<ConfigMgr>
{
    public EEDataManager mConfigData;

    public float ecpm;

    public float ltv;

    /// <summary>
    /// Loads the data once and takes the user's value from the ad platform.
    /// </summary>
    public void Init()
    {
        if (mConfigData != null)
        {
            return;
        }
        mConfigData = new EEDataManager();
        mConfigData.Load();
        UpdateUserValueTT();
    }

    public List<T> GetCongigLsit<T>() where T : EERowData
    {
        return mConfigData.GetList<T>();
    }

    /// <summary>
    /// Asks the ad platform for this user's eCPM and lifetime value.
    /// </summary>
    public void UpdateUserValueTT()
    {
        AdControl.Instance.GetUserValue((e, l) =>
        {
            ecpm = e;
            ltv = l;
        });
    }
}
