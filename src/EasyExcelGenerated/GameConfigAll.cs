/*
 * Holds configuration tables as pairs of types: a row class that derives from EERowData, and a
 * sheet class that derives from EERowDataCollection and owns a list of those rows. Each row keeps
 * its cells in private fields marked SerializeField, so Unity serializes them, while other code
 * reads them only through get-only properties. A sheet takes rows one at a time through AddData,
 * reports how many it holds, and returns them by index as the base type. When OnAfterSerialized is
 * called on a sheet, it passes the call to each stored row in list order, and every row override
 * shown here is empty.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyExcel;

namespace EasyExcelGenerated
{
    /// <summary>
    /// One row of the draw table, keyed by _id through EEKeyField. The eight Item floats are
    /// separate fields rather than an array, so adding a ninth column means adding another field
    /// and property pair.
    /// </summary>
    [System.Serializable]
    public class DrawConfig : EERowData
    {
        [EEKeyField]
        [SerializeField]
        private int _id;
        [SerializeField]
        private int _Level;
        /// <summary>
        /// Array-valued cell. The WithDraw getter returns this same array instance, so a caller
        /// that writes to its elements changes the row for every other reader.
        /// </summary>
        [SerializeField]
        private string[] _WithDraw;
        [SerializeField]
        private float _Item1;
        [SerializeField]
        private float _Item2;
        [SerializeField]
        private float _Item3;
        [SerializeField]
        private float _Item4;
        [SerializeField]
        private float _Item5;
        [SerializeField]
        private float _Item6;
        [SerializeField]
        private float _Item7;
        [SerializeField]
        private float _Item8;

        /// <summary>
        /// The properties have no setters, so code outside the class cannot assign them. Their
        /// values come only from the serialized private fields.
        /// </summary>
        public   int id { get { return _id; } }
        public   int Level { get { return _Level; } }
        public   string[] WithDraw { get { return _WithDraw; } }
        public   float Item1 { get { return _Item1; } }
        public   float Item2 { get { return _Item2; } }
        public   float Item3 { get { return _Item3; } }
        public   float Item4 { get { return _Item4; } }
        public   float Item5 { get { return _Item5; } }
        public   float Item6 { get { return _Item6; } }
        public   float Item7 { get { return _Item7; } }
        public   float Item8 { get { return _Item8; } }
        /// <summary>
        /// This override is empty, so when the sheet's loop reaches a DrawConfig row it returns at
        /// once.
        /// </summary>
        public override void OnAfterSerialized()
        {
        }
    }
    /// <summary>
    /// Sheet for DrawConfig rows. Every sheet below repeats this shape, changing only its row type.
    /// </summary>
    public class GameConfigs_DrawConfig_Sheet : EERowDataCollection
    {
        /// <summary>
        /// Rows are kept in the order AddData was called, and GetData indexes refer to that order.
        /// SerializeField lets Unity store the private list.
        /// </summary>
        [SerializeField]
        private List<DrawConfig> elements = new List<DrawConfig>();
        public override void AddData(EERowData data)
        {
            // The cast uses as, so a row of another type is not rejected; it is stored as null and
            // still counts. For example, adding two DrawConfig rows and then one ECPMConfig row
            // gives a count of 3, with index 2 holding null.
            elements.Add(data as DrawConfig);
        }
        public override int GetDataCount()
        {
            return elements.Count;
        }
        public override EERowData GetData(int index)
        {
            // The List indexer throws ArgumentOutOfRangeException unless 0 <= index <
            // GetDataCount(), so with 3 rows the valid indexes are 0 to 2. The upcast to EERowData
            // cannot fail.
            return elements[index] as EERowData;
        }
        public override void OnAfterSerialized()
        {
            // The call is made directly on each element, so every stored element must be non-null
            // when this runs.
            foreach (var data in elements)
            {
                data.OnAfterSerialized();
            }
        }
    }

    /// <summary>
    /// Row that pairs an ecpm integer with a coefficient and a constant float, keyed by _id.
    /// </summary>
    [System.Serializable]
    public class ECPMConfig : EERowData
    {
        [EEKeyField]
        [SerializeField]
        private int _id;
        [SerializeField]
        private int _ecpm;
        [SerializeField]
        private float _coefficient;
        [SerializeField]
        private float _constant;

        public   int id { get { return _id; } }
        public   int ecpm { get { return _ecpm; } }
        public   float coefficient { get { return _coefficient; } }
        public   float constant { get { return _constant; } }
        public override void OnAfterSerialized()
        {
        }
    }
    /// <summary>
    /// Sheet for ECPMConfig rows. A row added as another type is stored as null, just as in the
    /// other sheets.
    /// </summary>
    public class GameConfigs_ECPMConfig_Sheet : EERowDataCollection
    {
        [SerializeField]
        private List<ECPMConfig> elements = new List<ECPMConfig>();
        public override void AddData(EERowData data)
        {
            elements.Add(data as ECPMConfig);
        }
        public override int GetDataCount()
        {
            return elements.Count;
        }
        public override EERowData GetData(int index)
        {
            return elements[index] as EERowData;
        }
        public override void OnAfterSerialized()
        {
            foreach (var data in elements)
            {
                data.OnAfterSerialized();
            }
        }
    }

    /// <summary>
    /// Row that holds NoticeInterval, a float array cell, and CashAward, an integer cell, keyed by
    /// _id.
    /// </summary>
    [System.Serializable]
    public class GlobalConfig : EERowData
    {
        [EEKeyField]
        [SerializeField]
        private int _id;
        [SerializeField]
        private float[] _NoticeInterval;
        [SerializeField]
        private int _CashAward;

        public   int id { get { return _id; } }
        /// <summary>
        /// This returns the stored array itself, not a copy, so changes made to its elements are
        /// visible through every reference to this row.
        /// </summary>
        public   float[] NoticeInterval { get { return _NoticeInterval; } }
        public   int CashAward { get { return _CashAward; } }
        public override void OnAfterSerialized()
        {
        }
    }
    /// <summary>
    /// Sheet for GlobalConfig rows, with the same add, count, index and forwarding behaviour as the
    /// other sheets.
    /// </summary>
    public class GameConfigs_GlobalConfig_Sheet : EERowDataCollection
    {
        [SerializeField]
        private List<GlobalConfig> elements = new List<GlobalConfig>();
        public override void AddData(EERowData data)
        {
            elements.Add(data as GlobalConfig);
        }
        public override int GetDataCount()
        {
            return elements.Count;
        }
        public override EERowData GetData(int index)
        {
            return elements[index] as EERowData;
        }
        public override void OnAfterSerialized()
        {
            foreach (var data in elements)
            {
                data.OnAfterSerialized();
            }
        }
    }

    /// <summary>
    /// Row whose key cell is a string array. In WithdrawItemConfig, the field with the same name is
    /// a single string.
    /// </summary>
    [System.Serializable]
    public class RepetitionWDConfig : EERowData
    {
        [EEKeyField]
        [SerializeField]
        private int _id;
        [SerializeField]
        private float _rmb;
        [SerializeField]
        private string[] _key;

        public   int id { get { return _id; } }
        public   float rmb { get { return _rmb; } }
        public   string[] key { get { return _key; } }
        public override void OnAfterSerialized()
        {
        }
    }
    /// <summary>
    /// Sheet for RepetitionWDConfig rows.
    /// </summary>
    public class GameConfigs_RepetitionWDConfig_Sheet : EERowDataCollection
    {
        [SerializeField]
        private List<RepetitionWDConfig> elements = new List<RepetitionWDConfig>();
        public override void AddData(EERowData data)
        {
            elements.Add(data as RepetitionWDConfig);
        }
        public override int GetDataCount()
        {
            return elements.Count;
        }
        public override EERowData GetData(int index)
        {
            return elements[index] as EERowData;
        }
        public override void OnAfterSerialized()
        {
            foreach (var data in elements)
            {
                data.OnAfterSerialized();
            }
        }
    }

    /// <summary>
    /// Row with an integer EcpmMax and a float CashReward, keyed by _id.
    /// </summary>
    [System.Serializable]
    public class RewardConfig : EERowData
    {
        [EEKeyField]
        [SerializeField]
        private int _id;
        [SerializeField]
        private int _EcpmMax;
        [SerializeField]
        private float _CashReward;

        public   int id { get { return _id; } }
        public   int EcpmMax { get { return _EcpmMax; } }
        public   float CashReward { get { return _CashReward; } }
        public override void OnAfterSerialized()
        {
        }
    }
    /// <summary>
    /// Sheet for RewardConfig rows.
    /// </summary>
    public class GameConfigs_RewardConfig_Sheet : EERowDataCollection
    {
        [SerializeField]
        private List<RewardConfig> elements = new List<RewardConfig>();
        public override void AddData(EERowData data)
        {
            elements.Add(data as RewardConfig);
        }
        public override int GetDataCount()
        {
            return elements.Count;
        }
        public override EERowData GetData(int index)
        {
            return elements[index] as EERowData;
        }
        public override void OnAfterSerialized()
        {
            foreach (var data in elements)
            {
                data.OnAfterSerialized();
            }
        }
    }

    /// <summary>
    /// Row keyed by _Id with a capital I, so callers read Id here and id in the other row types.
    /// </summary>
    [System.Serializable]
    public class SiginConfig : EERowData
    {
        [EEKeyField]
        [SerializeField]
        private int _Id;
        [SerializeField]
        private string _Des;
        [SerializeField]
        private float _VideoReward;
        /// <summary>
        /// This is a plain integer cell, and no meaning is attached to its values in this class.
        /// </summary>
        [SerializeField]
        private int _RewType;
        [SerializeField]
        private string _DayStr;
        [SerializeField]
        private string _Key;
        [SerializeField]
        private int _CirTimes;

        public   int Id { get { return _Id; } }
        public   string Des { get { return _Des; } }
        public   float VideoReward { get { return _VideoReward; } }
        public   int RewType { get { return _RewType; } }
        public   string DayStr { get { return _DayStr; } }
        public   string Key { get { return _Key; } }
        public   int CirTimes { get { return _CirTimes; } }
        public override void OnAfterSerialized()
        {
        }
    }
    /// <summary>
    /// Sheet for SiginConfig rows.
    /// </summary>
    public class GameConfigs_SiginConfig_Sheet : EERowDataCollection
    {
        [SerializeField]
        private List<SiginConfig> elements = new List<SiginConfig>();
        public override void AddData(EERowData data)
        {
            elements.Add(data as SiginConfig);
        }
        public override int GetDataCount()
        {
            return elements.Count;
        }
        public override EERowData GetData(int index)
        {
            return elements[index] as EERowData;
        }
        public override void OnAfterSerialized()
        {
            foreach (var data in elements)
            {
                data.OnAfterSerialized();
            }
        }
    }

    /// <summary>
    /// Row pairing an integer allVideos with a float coefficient, keyed by _id.
    /// </summary>
    [System.Serializable]
    public class VideoDampingConfig : EERowData
    {
        [EEKeyField]
        [SerializeField]
        private int _id;
        [SerializeField]
        private int _allVideos;
        [SerializeField]
        private float _coefficient;

        public   int id { get { return _id; } }
        public   int allVideos { get { return _allVideos; } }
        public   float coefficient { get { return _coefficient; } }
        public override void OnAfterSerialized()
        {
        }
    }
    /// <summary>
    /// Sheet for VideoDampingConfig rows.
    /// </summary>
    public class GameConfigs_VideoDampingConfig_Sheet : EERowDataCollection
    {
        [SerializeField]
        private List<VideoDampingConfig> elements = new List<VideoDampingConfig>();
        public override void AddData(EERowData data)
        {
            elements.Add(data as VideoDampingConfig);
        }
        public override int GetDataCount()
        {
            return elements.Count;
        }
        public override EERowData GetData(int index)
        {
            return elements[index] as EERowData;
        }
        public override void OnAfterSerialized()
        {
            foreach (var data in elements)
            {
                data.OnAfterSerialized();
            }
        }
    }

    /// <summary>
    /// Row with two integer bounds, HbMin and HbMax, and a float GetNum, keyed by _id. Nothing in
    /// this class checks that HbMin is no greater than HbMax.
    /// </summary>
    [System.Serializable]
    public class WithDrawDampingConfig : EERowData
    {
        [EEKeyField]
        [SerializeField]
        private int _id;
        [SerializeField]
        private int _HbMin;
        [SerializeField]
        private int _HbMax;
        [SerializeField]
        private float _GetNum;

        public   int id { get { return _id; } }
        public   int HbMin { get { return _HbMin; } }
        public   int HbMax { get { return _HbMax; } }
        public   float GetNum { get { return _GetNum; } }
        public override void OnAfterSerialized()
        {
        }
    }
    /// <summary>
    /// Sheet for WithDrawDampingConfig rows.
    /// </summary>
    public class GameConfigs_WithDrawDampingConfig_Sheet : EERowDataCollection
    {
        [SerializeField]
        private List<WithDrawDampingConfig> elements = new List<WithDrawDampingConfig>();
        public override void AddData(EERowData data)
        {
            elements.Add(data as WithDrawDampingConfig);
        }
        public override int GetDataCount()
        {
            return elements.Count;
        }
        public override EERowData GetData(int index)
        {
            return elements[index] as EERowData;
        }
        public override void OnAfterSerialized()
        {
            foreach (var data in elements)
            {
                data.OnAfterSerialized();
            }
        }
    }

    /// <summary>
    /// Row with the same field names as RepetitionWDConfig, but key holds a single string rather
    /// than an array.
    /// </summary>
    [System.Serializable]
    public class WithdrawItemConfig : EERowData
    {
        [EEKeyField]
        [SerializeField]
        private int _id;
        [SerializeField]
        private float _rmb;
        [SerializeField]
        private string _key;

        public   int id { get { return _id; } }
        public   float rmb { get { return _rmb; } }
        public   string key { get { return _key; } }
        public override void OnAfterSerialized()
        {
        }
    }
    /// <summary>
    /// Sheet for WithdrawItemConfig rows.
    /// </summary>
    public class GameConfigs_WithdrawItemConfig_Sheet : EERowDataCollection
    {
        [SerializeField]
        private List<WithdrawItemConfig> elements = new List<WithdrawItemConfig>();
        public override void AddData(EERowData data)
        {
            elements.Add(data as WithdrawItemConfig);
        }
        public override int GetDataCount()
        {
            return elements.Count;
        }
        public override EERowData GetData(int index)
        {
            return elements[index] as EERowData;
        }
        public override void OnAfterSerialized()
        {
            foreach (var data in elements)
            {
                data.OnAfterSerialized();
            }
        }
    }

    /// <summary>
    /// Unlike the other rows, two fields carry EEKeyField here: the integer _id and the string
    /// _money.
    /// </summary>
    [System.Serializable]
    public class PiggBankKeys : EERowData
    {
        [EEKeyField]
        [SerializeField]
        private int _id;
        /// <summary>
        /// The second key field is stored as a string, not a number, so any comparison on it is
        /// done as text.
        /// </summary>
        [EEKeyField]
        [SerializeField]
        private string _money;
        [SerializeField]
        private string _key;

        public   int id { get { return _id; } }
        public   string money { get { return _money; } }
        public   string key { get { return _key; } }
        public override void OnAfterSerialized()
        {
        }
    }
    /// <summary>
    /// The sheet name begins with PiggyBankConfig rather than GameConfigs, but it behaves exactly
    /// like the other sheets.
    /// </summary>
    public class PiggyBankConfig_PiggBankKeys_Sheet : EERowDataCollection
    {
        [SerializeField]
        private List<PiggBankKeys> elements = new List<PiggBankKeys>();
        public override void AddData(EERowData data)
        {
            elements.Add(data as PiggBankKeys);
        }
        public override int GetDataCount()
        {
            return elements.Count;
        }
        public override EERowData GetData(int index)
        {
            return elements[index] as EERowData;
        }
        public override void OnAfterSerialized()
        {
            foreach (var data in elements)
            {
                data.OnAfterSerialized();
            }
        }
    }

    /// <summary>
    /// Row keyed by _type instead of _id. Its other cells are all integer arrays.
    /// </summary>
    [System.Serializable]
    public class PiggyBankSection : EERowData
    {
        [EEKeyField]
        [SerializeField]
        private int _type;
        /// <summary>
        /// pigIcon, min and max are separate arrays, and nothing here requires them to have equal
        /// lengths. Their getters return the stored arrays themselves.
        /// </summary>
        [SerializeField]
        private int[] _pigIcon;
        [SerializeField]
        private int[] _min;
        [SerializeField]
        private int[] _max;

        public   int type { get { return _type; } }
        public   int[] pigIcon { get { return _pigIcon; } }
        public   int[] min { get { return _min; } }
        public   int[] max { get { return _max; } }
        public override void OnAfterSerialized()
        {
        }
    }
    /// <summary>
    /// Sheet for PiggyBankSection rows. GetData returns rows in the order they were added, not
    /// sorted by type.
    /// </summary>
    public class PiggyBankConfig_PiggyBankSection_Sheet : EERowDataCollection
    {
        [SerializeField]
        private List<PiggyBankSection> elements = new List<PiggyBankSection>();
        public override void AddData(EERowData data)
        {
            elements.Add(data as PiggyBankSection);
        }
        public override int GetDataCount()
        {
            return elements.Count;
        }
        public override EERowData GetData(int index)
        {
            return elements[index] as EERowData;
        }
        public override void OnAfterSerialized()
        {
            // Each row's OnAfterSerialized is empty, so this loop leaves every value unchanged.
            foreach (var data in elements)
            {
                data.OnAfterSerialized();
            }
        }
    }

}
