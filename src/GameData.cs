/*
 * GameData is a lazily created singleton holding player progress, withdrawal bookkeeping and the
 * config-driven reward formulas. Scalar counters live in PlayerPrefs behind properties whose
 * setters chain into each other, while LocalData is saved as one object through SaveGame under
 * loaclKey. OnInit must run before other members: it loads or creates LocalData, applies the
 * new-day resets, loads the answer and draw tables, hooks WeChatContral events and builds
 * withdrawList. ReactiveProperty fields re-publish stored values so UI code can subscribe instead
 * of polling PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BayatGames.SaveGamePro;
using DG.Tweening;
using EasyExcel;
using EasyExcelGenerated;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Random = System.Random;
using Tool;
using static Tool.Utils.Time.GameClock2;
using UniRx;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class GameData
{
    /// <summary>
    /// Created on first read of Instance; the constructor loads nothing, so localData and the
    /// config lists stay null until OnInit runs.
    /// </summary>
    private static GameData mInstace;
    public static GameData Instance
    {
        get
        {
            if (mInstace == null)
            {
                mInstace = new GameData();
            }
            return mInstace;
        }
    }
    public GlobalConfig globalConfig;

    /// <summary>
    /// GameRmb, GameAnswer, ContinuousRightAnswer and AllRightAnswers are refreshed by the setters
    /// of RMB, AllHaveAnswer, ContinuousRight and AllRightAnswer; reading the PlayerPrefs-backed
    /// properties directly does not update them.
    /// </summary>
    public ReactiveProperty<float> GameRmb = new ReactiveProperty<float>();
    public ReactiveProperty<int> GameAnswer = new ReactiveProperty<int>();
    public ReactiveProperty<int> ContinuousRightAnswer = new ReactiveProperty<int>();
    public ReactiveProperty<int> AllRightAnswers = new ReactiveProperty<int>();
    /// <summary>
    /// UpdateWDList writes false and then true, so subscribers are notified on every rebuild even
    /// though the final value never changes.
    /// </summary>
    public ReactiveProperty<bool> WithdrawItemUpdate = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> NeedShowRed = new ReactiveProperty<bool>(false);
    public ReactiveProperty<bool> NeedShowPig = new ReactiveProperty<bool>(false);

    // 题目配置
    private List<AnswerConfig> answerConfigs;
    // ECPM配置
    private List<ECPMConfig> eCPMConfigs;
    // 视频阻尼配置
    private List<VideoDampingConfig> videoDampings;
    // 提现阻尼配置
    private List<WithDrawDampingConfig> withDrawDampings;
    // 金币换算
    private List<RewardConfig> rewardConfigs;
    // 金额重复配置
    List<RepetitionWDConfig> repetitionWDConfigs;

    /// <summary>
    /// Renaming this key makes SaveGame.Load find nothing, and OnInit would then start from a fresh
    /// LocalData.
    /// </summary>
    private string loaclKey = "localData";

    /// <summary>
    /// Persisted only as a whole by SaveData, so any field change must be followed by SaveData to
    /// survive a restart.
    /// </summary>
    public class LocalData
    {
        // 最后一次登录时间
        public DateTime lastLoginTime;

        //是否有新的提现未查看
        public bool haveNewWD;

        //总提现金额
        public float withdrawRmb;

        //总提现次数
        public float withdrawTimes;

        //抽奖所得提现次数
        public int luckyWithdrawTimes;

        public List<RecordsData> records;
        /// <summary>
        /// DateTime.MinValue means no lucky period is running; OnInit puts any time already in the
        /// past back to MinValue.
        /// </summary>
        public DateTime startLuckyTime;

        //临时数据
        public Dictionary<float, DateTime> temporaryWD;
        
        /// <summary>
        /// Emptied on the first launch of each new day.
        /// </summary>
        public List<int> event5;
    }
    public LocalData localData;
    public DrawConfig currDrawConfig;

    public bool isCanLucky;



    /// <summary>
    /// Lifetime in seconds of each temporaryWD entry: an amount added at 12:00:00 is dropped by the
    /// first CheckTemporaryWD at or after 12:10:00.
    /// </summary>
    public int luckyTime = 600;

    public int limitTime = 600;

    /// <summary>
    /// 累计天数
    /// </summary>
    public int addUpDay = 5;

    /// <summary>
    /// 计入累计答题天数的每日题数
    /// </summary>
    public int addUpAnswer = 80;

    /// <summary>
    /// 连续答题天数
    /// </summary>
    public int continuousDay = 60;

    /// <summary>
    /// 计入连续答题天数的每日题数
    /// </summary>
    public int continuousAnswer = 100;

    /// <summary>
    /// 新手答题起始题数
    /// </summary>
    public int newAnswer = 10;

    /// <summary>
    /// Starts true and is set false two seconds after OnInit when RMB is nonzero, or when
    /// NewIdiomClick or NewReward is written.
    /// </summary>
    public bool isVedioing = true;
    
    public bool isWatchVideo = true;

    /// <summary>
    /// 可提现金额列表
    /// </summary>
    public List<float> withdrawList;
    
    /// <summary>
    /// Captured once per OnInit, so day checks such as IsDaySigin compare against launch time, not
    /// the current clock.
    /// </summary>
    public DateTime loginTime;

    private JArray idiomConfigs;

    Random random = new Random();

    public bool haveVideo;
    public void OnInit()
    {
        // Read before the load so the new-day check and lastLoginTime both use the same instant.
        loginTime = GameClock.NowTime;
        localData = SaveGame.Load<LocalData>(loaclKey);
        // A missing save yields a LocalData whose collections are empty rather than null and whose
        // times are MinValue, so the first launch also counts as a later day on the next run.
        if (localData == null)
        {
            localData = new LocalData();
            localData.records = new List<RecordsData>();
            localData.startLuckyTime = DateTime.MinValue;
            localData.temporaryWD = new Dictionary<float, DateTime>();
            localData.lastLoginTime = DateTime.MinValue;
            localData.haveNewWD = false;
            localData.luckyWithdrawTimes = 0;
            localData.event5 = new List<int>();
        }
        else
        {
            if (localData.startLuckyTime < DateTime.Now && localData.startLuckyTime != DateTime.MinValue)
            {
                localData.startLuckyTime = DateTime.MinValue;
            }

            DateTime lastLoginTime = localData.lastLoginTime;
            // On the first launch on a later day than the last launch, the daily counters are
            // cleared: today's answer count, lucky withdrawals and event5. Deleting the two
            // PlayerPrefs keys makes SpellLuckTimes and WealthGodTimes read their default of 20 again.
            if (loginTime.Date > lastLoginTime.Date)
            {
                DayHaveAnswer = 0;
                localData.luckyWithdrawTimes = 0;
                PlayerPrefs.DeleteKey("SpellLuckTimes");
                PlayerPrefs.DeleteKey("WealthGodTimes");
                localData.event5.Clear();
            }
            CheckTemporaryWD();
        }

        // A sign-in streak of 14 or more that has not been signed today drops back to 8, e.g.
        // SiginTimes 15 with SiginDataTime on an earlier day becomes 8.
        if (SiginTimes >= 14 && !IsDaySigin())
        {
            SiginTimes = 8;
        }

        // Stored before saving so the next launch compares its date against this one.
        localData.lastLoginTime = loginTime;
        SaveData();
        // UpdateAnswerConfig sorts by UserAge and GetDrawConfig may refill LuckySurplus, so both
        // need the PlayerPrefs values already in place.
        UpdateAnswerConfig();
        GetDrawConfig();

        // New withdrawals reported by WeChatContral go through AddWDRecord's duplicate check and
        // totals; a clear empties the record list.
        WeChatContral.Instance.OnAddWithdraw += AddWDRecord;
        WeChatContral.Instance.OnClear += ClearRecord;
        withdrawList = new List<float>();
        UpdateWDList();

        globalConfig = ConfigMgr.Instance.mConfigData.Get<GlobalConfig>(1);
        if (RMB != 0)
        {
            
            Observable.Timer(TimeSpan.FromSeconds(2)).Subscribe(_ =>
            {
                isVedioing = false;
            });

            ConfigMgr.Instance.UpdateUserValueTT();
        }

        // A stored 0 means enabled: Bgm plays at 0.5 and Music at 0.7, any other value mutes the
        // category.
        AudioController.SetCategoryVolume("Bgm",SoundRecord==0?0.5f:0);
        AudioController.SetCategoryVolume("Music",MusicRecord==0?0.7f:0);
    }

    /// <summary>
    /// Drops temporaryWD amounts whose luckyTime has elapsed; keys are gathered first and removed
    /// afterwards because removing from a Dictionary while enumerating it throws.
    /// </summary>
    public void CheckTemporaryWD()
    {
        List<float> temporaryWD = new List<float>();
        foreach (var rmb in localData.temporaryWD.Keys)
        {
            if (localData.temporaryWD[rmb] + TimeSpan.FromSeconds(luckyTime) <= DateTime.Now)
            {
                temporaryWD.Add(rmb); 
            }
        }

        for (int i = 0; i < temporaryWD.Count; i++)
        {
            localData.temporaryWD.Remove(temporaryWD[i]);
        }
        UpdateWDList();
    }
    
        
    /// <summary>
    /// Merges the configured WithdrawItemConfig amounts with unexpired temporary ones and sorts
    /// them ascending, e.g. configured 0.3 and 5 plus temporary 1 gives 0.3, 1, 5; a temporary
    /// amount equal to a configured one appears twice.
    /// </summary>
    public void UpdateWDList()
    {
        if (withdrawList == null)
        {
            withdrawList = new List<float>();
        }
        withdrawList.Clear();
        
        List<WithdrawItemConfig> withdrawItemConfigs =
            ConfigMgr.Instance.GetCongigLsit<WithdrawItemConfig>();

        for (int i = 0; i < withdrawItemConfigs.Count; i++)
        {
            withdrawList.Add(withdrawItemConfigs[i].rmb);
        }

        foreach (var rmb in localData.temporaryWD.Keys)
        {
            withdrawList.Add(rmb);
        }
        
        withdrawList.Sort((x,y) =>x.CompareTo(y));
        
        WithdrawItemUpdate.Value = false;
        
        WithdrawItemUpdate.Value = true;
    }


    public int NewLucky
    {
        // Each PlayerPrefs-backed property reads and writes storage on every access; the second
        // argument is the value returned before anything is stored.
        get { return PlayerPrefs.GetInt("NewLucky", 0); }
        set
        {
            PlayerPrefs.SetInt("NewLucky", value);
        }
    }
    
    public int NewIdiomClick
    {
          get { return PlayerPrefs.GetInt("NewIdiomClick", 0); }
          set
          {
              PlayerPrefs.SetInt("NewIdiomClick", value);
              isVedioing = false;
          }
    }

    public int NewIdiomRevocation
    {
        get { return PlayerPrefs.GetInt("NewIdiomRevocation", 0); }
        set
        {
            PlayerPrefs.SetInt("NewIdiomRevocation",value);
        }
    }
    public int NewGUIDWD
    {
        get { return PlayerPrefs.GetInt("NewGUIDWD", 0); }
        set
        {
            PlayerPrefs.SetInt("NewGUIDWD",value);
        }
    }
    public int NewReward
    {
        get { return PlayerPrefs.GetInt("NewReward", 0); }
        set
        {
            PlayerPrefs.SetInt("NewReward",value);
            isVedioing = false;
        }
    }
    
    
    public int NewResearch
    {
        get { return PlayerPrefs.GetInt("NewResearch", 0); }
        set
        {
            PlayerPrefs.SetInt("NewResearch",value);
        }
    }
    
     public int FirstEnter//1:已进入过
    {
            get { return PlayerPrefs.GetInt("FirstEnter", 0); }
            set
            {
                PlayerPrefs.SetInt("FirstEnter", value);
            }
    }
        
    public int IdiomHints//1:成语提示开关
    {
        get { return PlayerPrefs.GetInt("IdiomHints", 1); }
        set
        {
            PlayerPrefs.SetInt("IdiomHints", value);
        }
    }

    public int TotalAnswerDays
    {
        get { return PlayerPrefs.GetInt("TotalAnswerDays", 0); }
        set { PlayerPrefs.SetInt("TotalAnswerDays", value); }
    }

    public int ContinuousAnswerDays
    {
        get { return PlayerPrefs.GetInt("ContinuousAnswerDays", 0); }
        set { PlayerPrefs.SetInt("ContinuousAnswerDays", value); }
    }

    public int UserAge
    {
        // Default 3 is the age UpdateAnswerConfig sorts against until the player sets one.
        get { return PlayerPrefs.GetInt("UserAge", 3); }
        set
        {
            PlayerPrefs.SetInt("UserAge", value);
        }
    }

    public string UserGender
    {
        get { return PlayerPrefs.GetString("UserGender", "男"); }
        set
        {
            PlayerPrefs.SetString("UserGender", value);
        }
    }

    public float RMB
    {
        get { return PlayerPrefs.GetFloat("RMB", 0); }
        set
        {
            PlayerPrefs.SetFloat("RMB", value);
            GameRmb.Value = value;
        }
    }

    public int ContinuousRight
    {
        // Defaults to -1, not 0, when nothing has been stored.
        get { return PlayerPrefs.GetInt("ContinuousRight", -1); }
        set
        {
            PlayerPrefs.SetInt("ContinuousRight", value);
            ContinuousRightAnswer.Value = value;
        }
    }

    /// <summary>
    /// Every write, whatever the value, also adds one to AllHaveAnswer, which adds one to
    /// DayHaveAnswer, which may advance the day counters.
    /// </summary>
    public int HaveAnswer1
    {
        get { return PlayerPrefs.GetInt("HaveAnswer1", 0); }
        set
        {
            PlayerPrefs.SetInt("HaveAnswer1", value);
            AllHaveAnswer++;
        }
    }

    /// <summary>
    /// Also the index of the next idiom puzzle in GetIdiomConfig, and like HaveAnswer1 each write
    /// adds one to AllHaveAnswer.
    /// </summary>
    public int IdiomAnswers
    {
        get { return PlayerPrefs.GetInt("IdiomAnswers", 0); }
        set
        {
            PlayerPrefs.SetInt("IdiomAnswers", value);
            AllHaveAnswer++;
        }
    }

    /// <summary>
    /// Only the exact thresholds count: the write that makes it 80 adds a day to TotalAnswerDays
    /// and the write that makes it 100 adds one to ContinuousAnswerDays, so skipping over a
    /// threshold counts nothing.
    /// </summary>
    public int DayHaveAnswer
    {
        get
        {
            return PlayerPrefs.GetInt("DayHaveAnswer", 0);
        }
        set
        {
            PlayerPrefs.SetInt("DayHaveAnswer", value);
            if (value == addUpAnswer)
            {
                TotalAnswerDays++;
            }

            if (value == continuousAnswer)
            {
                ContinuousAnswerDays++;
            }
        }
    }

    public int AllHaveAnswer
    {
        get { return PlayerPrefs.GetInt("AllHaveAnswer", 0); }
        set
        {
            PlayerPrefs.SetInt("AllHaveAnswer", value);
            GameAnswer.Value = value;
            DayHaveAnswer++;
        }
    }

    /// <summary>
    /// Each write uses up one LuckySurplus, clamped at 0, whatever the new value is.
    /// </summary>
    public int AllRightAnswer
    {
        get { return PlayerPrefs.GetInt("AllRightAnswer", 0); }
        set
        {
            PlayerPrefs.SetInt("AllRightAnswer", value);
            Debug.Log("V:" + value);
            LuckySurplus--;
            AllRightAnswers.Value = value;
        }
    }

    /// <summary>
    /// Each write moves FakeLuckyPro: GetReturnCash returns FakeLuckyPro whenever the computed
    /// reward is at or below it, so the value grows by 0.003 (0.1 becomes 0.103), and once the
    /// reward rises above it, it falls back to 0.
    /// </summary>
    public int AllVideos
    {
        get { return PlayerPrefs.GetInt("AllVideos", 0); }
        set
        {
            PlayerPrefs.SetInt("AllVideos", value);

            float returnCash = GetReturnCash();
            
            if (returnCash <= FakeLuckyPro)
            {
                FakeLuckyPro += 0.003f;
            }
            else if (returnCash > FakeLuckyPro)
            {
                FakeLuckyPro = 0;
            }
        }
    }

    public int LuckyTimes
    {
        get { return PlayerPrefs.GetInt("LuckyTimes", 0); }
        set
        {
            PlayerPrefs.SetInt("LuckyTimes", value);
        }
    }

    public int LuckySurplus
    {
        get { return PlayerPrefs.GetInt("LuckySurplus", 0); }
        set
        {
            // Negative values, such as 0 minus one from AllRightAnswer, are stored as 0, and 0 is
            // the value GetDrawConfig waits for before refilling.
            if (value <= 0)
            {
                value = 0;
            }
            
            PlayerPrefs.SetInt("LuckySurplus", value);
        }
    }

    public int LuckyWard
    {
        get { return PlayerPrefs.GetInt("LuckyWard", 0); }
        set
        {
            PlayerPrefs.SetInt("LuckyWard", value);
        }
    }

    public string LimitClickDataTime
    {
        // Times are stored as DateTime.ToString text and read back with Convert.ToDateTime, both
        // in the current culture.
        get { return PlayerPrefs.GetString("LimitClickDataTime", DateTime.MinValue.ToString()); }
        set
        {
            PlayerPrefs.SetString("LimitClickDataTime", value);
        }
    }
    
    public int SpellLuckTimes
    {
        // Default 20 also applies after OnInit deletes the key on a new day.
        get { return PlayerPrefs.GetInt("SpellLuckTimes", 20); }
        set
        {
            PlayerPrefs.SetInt("SpellLuckTimes", value);
        }
    }
    
    public int WealthGodTimes
    {
        get { return PlayerPrefs.GetInt("WealthGodTimes", 20); }
        set
        {
            PlayerPrefs.SetInt("WealthGodTimes", value);
        }
    }

     public int SiginTimes
    {
        get { return PlayerPrefs.GetInt("SiginTimes", 0); }
        set
        {
            PlayerPrefs.SetInt("SiginTimes", value);
        }
    }
        
    public string SiginDataTime
    {
        get{ return PlayerPrefs.GetString("SiginDataTime", DateTime.MinValue.ToString()); }
        set
        {
            PlayerPrefs.SetString("SiginDataTime", value);
        }
    }
    
    public int HorseConfig
    {
        get { return PlayerPrefs.GetInt("HorseConfig", 0); }
        set
        {
            PlayerPrefs.SetInt("HorseConfig", value);
        }
    }
    
    public int VibratorRecord
    {
        get { return PlayerPrefs.GetInt("VibratorRecord", 0); }
        set
        {
            PlayerPrefs.SetInt("VibratorRecord", value);
        }
    }
    public int SoundRecord
    {
        get { return PlayerPrefs.GetInt("SoundRecord", 0); }
        set
        {
            PlayerPrefs.SetInt("SoundRecord", value);
        }
    }

    public int MusicRecord
    {
        get { return PlayerPrefs.GetInt("MusicRecord", 0); }
        set
        {
            PlayerPrefs.SetInt("MusicRecord", value);
        }
    }

    /// <summary>
    /// Capped at 0.297, e.g. 0.296 plus 0.003 is stored as 0.297.
    /// </summary>
    public float FakeLuckyPro
    {
        get { return PlayerPrefs.GetFloat("FakeLuckyPro", 0); }
        set
        {
            if (value >= 0.297f)
            {
                value = 0.297f;
            }
            
            PlayerPrefs.SetFloat("FakeLuckyPro", value);
        }
    }

    public bool IsDaySigin()
    {
        return IsOneDay(loginTime, Convert.ToDateTime(SiginDataTime));
    }

    /// <summary>
    /// Compares calendar fields only, so 23:59 and 00:01 on the next day are different days.
    /// </summary>
    public bool IsOneDay(DateTime day1, DateTime day2)
    {
        return day1.Year == day2.Year && day1.Month == day2.Month && day1.Day == day2.Day;
    }
    

    #region 键值对操作

    /// <summary>
    /// Advancing LuckyTimes makes the following GetDrawConfig pick the next draw row; the stored
    /// ContinuousRight is re-published by writing 0 first so subscribers fire even if the value is
    /// unchanged.
    /// </summary>
    public void UpdateLucky(bool i=true)
    {
        LuckyTimes++;
        
        isCanLucky = false;
        GetDrawConfig();
        localData.startLuckyTime = DateTime.MinValue;
        SaveData();
        ContinuousRightAnswer.Value = 0;
        ContinuousRightAnswer.Value = ContinuousRight;
    }

    /// <summary>
    /// Rows are indexed by LuckyTimes and the last row repeats after that, e.g. with 3 rows and
    /// LuckyTimes 5 row 2 is used; only an empty LuckySurplus is refilled from that row's Level,
    /// and LuckyWard records the refill size.
    /// </summary>
    public void GetDrawConfig()
    {
        Debug.Log("更新抽奖配置");
        List<DrawConfig> drawConfig = ConfigMgr.Instance.GetCongigLsit<DrawConfig>();
        if (LuckyTimes < drawConfig.Count)
        {
            currDrawConfig = drawConfig[LuckyTimes];
        }
        else
        {
            currDrawConfig = drawConfig[drawConfig.Count - 1];
        }

        if (LuckySurplus == 0)
        {
            LuckySurplus = currDrawConfig.Level;
            LuckyWard = LuckySurplus;
            // Forces AllRightAnswers to emit by stepping through a different value before settling
            // on AllRightAnswer.
            AllRightAnswers.Value = AllRightAnswer-1;
            AllRightAnswers.Value = AllRightAnswer;
        }
    }

    public void UpdateAnswerConfig()
    {
        if (answerConfigs == null)
        {
            answerConfigs = ConfigMgr.Instance.GetCongigLsit<AnswerConfig>();
        }

        // Rows with id 50 or less are taken out and reinserted at the front in their table order;
        // only the rest are reordered by age.
        List<AnswerConfig> itemList = answerConfigs.FindAll(x => x.id <=50);
        answerConfigs.RemoveAll(x =>x.id <=50);
        

        // Orders by distance between row age and UserAge, e.g. UserAge 3 and ages 5, 2, 3 give 3,
        // 2, 5; List.Sort is not stable, so equal distances may swap.
        answerConfigs.Sort((x, y) =>
        {
            return Mathf.Abs(x.age - UserAge).CompareTo(Mathf.Abs(y.age - UserAge));
        });

        for (int i = 0; i < itemList.Count; i++)
        {
            answerConfigs.Insert(i,itemList[i]);
        }
        
        // Reparsed on every call, and GetIdiomConfig needs it to have run at least once.
        TextAsset textAsset = Resources.Load<TextAsset>("IdiomConfig/idiom");
        idiomConfigs = JArray.Parse(textAsset.text);
    }

    public AnswerConfig GetAnswerConfig()
    {
        // HaveAnswer1 acts as a 1-based position: questions are served in list order until it
        // passes the list size, then a random row is returned.
        if (answerConfigs.Count >= HaveAnswer1)
        {
            return answerConfigs[HaveAnswer1-1];
        }
        else
        {
            return answerConfigs[random.Next(answerConfigs.Count)];
        }
    }

    public IdimLevel GetIdiomConfig()
    {
        // IdiomAnswers is a 0-based index; past the end a random puzzle is picked, and either way
        // its index is written to GameManager.instance.qustionId.
        if (idiomConfigs.Count > IdiomAnswers)
        {
            GameManager.instance.qustionId = IdiomAnswers.ToString();
            return JsonConvert.DeserializeObject<IdimLevel>(idiomConfigs[IdiomAnswers].ToString());
        }
        else
        {
            int rand = random.Next(idiomConfigs.Count);
            GameManager.instance.qustionId = rand.ToString();
            return JsonConvert.DeserializeObject<IdimLevel>(idiomConfigs[rand].ToString());
        }
    }
    

    //根据赠送红包的几率来设置视频回报
    public float GetVideoReward()
    {
        // Each table is scanned from its end for the last row whose threshold the value reaches,
        // so thresholds are expected in ascending order; with no match the index stays 0.
        if (eCPMConfigs == null)
        {
            InitConfig();
        }
        
        float ecpm = ConfigMgr.Instance.ecpm;
        
        int v_item = 0;
        
        int v_videoNum = 0;
        
        int v_redbag = 0;
        
        for (int i = eCPMConfigs.Count - 1; i >= 0; i--)
        {
            if (ecpm >= eCPMConfigs[i].ecpm)
            {
                v_item = i;
                break;
            }
        }

        for (int i = videoDampings.Count - 1; i >= 0; i--)
        {
            if (AllVideos >= videoDampings[i].allVideos)
            {
                // Damping rows are addressed by id minus 1, so ids must match their positions
                // starting at 1.
                v_videoNum = videoDampings[i].id - 1;
                break;
            }
        }

        for (int i = withDrawDampings.Count - 1; i >= 0; i--)
        {
            // RMB is scaled by 10000 before comparing with HbMin.
            if (RMB*10000 >= withDrawDampings[i].HbMin)
            {
                v_redbag = withDrawDampings[i].id - 1;
                break;
            }
        }
        
        Debug.Log($"ecpm:{ecpm},奖励系数:{eCPMConfigs[v_item].coefficient},常数:{eCPMConfigs[v_item].constant},视频系数:{videoDampings[v_videoNum].coefficient},红包卷系数:{withDrawDampings[v_redbag].GetNum}");
        
        // Example: ecpm 200, coefficient 0.3, constant 0.2, video coefficient 0.8 and GetNum 1
        // give 200 * 0.5 * 0.8 * 1 = 80, then 0.008 after division, and any result above 8.8 is
        // clamped.
        float v_value = ecpm * (eCPMConfigs[v_item].coefficient + eCPMConfigs[v_item].constant)
                                               *  videoDampings[v_videoNum].coefficient *  withDrawDampings[v_redbag].GetNum  ;

        v_value /= 10000;

        if (v_value > 8.8f)
        {
            v_value = 8.8f;
        }
        
        return v_value;
    }

    /// <summary>
    /// Loads all four tables together; both reward methods trigger it by checking only eCPMConfigs
    /// for null.
    /// </summary>
    private void InitConfig()
    {
        eCPMConfigs = ConfigMgr.Instance.GetCongigLsit<ECPMConfig>();
        videoDampings = ConfigMgr.Instance.GetCongigLsit<VideoDampingConfig>();
        withDrawDampings = ConfigMgr.Instance.GetCongigLsit<WithDrawDampingConfig>();
        rewardConfigs = ConfigMgr.Instance.GetCongigLsit<RewardConfig>();
    }

    /// <summary>
    /// 距离提现能获取的金额（用来判断虚拟进度条
    /// </summary>
    /// <returns></returns>
    public float GetReturnCash()
    {
        // Picks the CashReward of the last row whose EcpmMax the ecpm reaches, or row 0 below the
        // first threshold, then subtracts what has been withdrawn: ltv 10, CashReward 0.2 and 1.5
        // withdrawn give 0.5, and any result below FakeLuckyPro returns FakeLuckyPro.
        if (eCPMConfigs == null)
        {
            InitConfig();
        }

        float ecpm = ConfigMgr.Instance.ecpm;
        float ltv = ConfigMgr.Instance.ltv;
        float pro = 0;

        if (ecpm < rewardConfigs[0].EcpmMax)
        {
            pro = rewardConfigs[0].CashReward;
        }
        else
        {
            for (int i = rewardConfigs.Count - 1; i >= 0; i--)
            {
                if (ecpm >= rewardConfigs[i].EcpmMax)
                {
                    pro = rewardConfigs[i].CashReward;
                    break;
                }
            }
        }
        
        float reward = (ltv * pro - localData.withdrawRmb);
        
        Debug.Log("reward:"+reward + ",ltv:"+ltv + ",pro:"+pro);

        if (reward < FakeLuckyPro)
        {
            return FakeLuckyPro;
        }
        else
        {
            return reward;
        }
    }

    public string GetRepetitionKey(float r)
    {
        if (repetitionWDConfigs == null)
        {
            repetitionWDConfigs = ConfigMgr.Instance.GetCongigLsit<RepetitionWDConfig>();
        }

        // Matches amounts by exact float equality, so r must be the same float as the configured
        // rmb.
        RepetitionWDConfig item = repetitionWDConfigs.Find(x => x.rmb == r);
        
        if (item != null)
        {
            // The key depends on how many lucky withdrawals happened today, so the first uses
            // key[0], the second key[1] and so on.
            return item.key[localData.luckyWithdrawTimes];
        }
        else
        {
            Debug.LogWarning("未找到对应金额配置key!");
            return "";
        }
    }

    public void OnLuckyWD(string key,float rmb, int state = 1)
    {
        Debug.Log("OnLuckyWD");
        // Incremented before the record is added so the next GetRepetitionKey call uses the next
        // key; it reaches storage when AddWDRecord saves.
        localData.luckyWithdrawTimes++;
        AddWDRecord(key,DateTime.Now.ToString(),rmb,state);
    }
    
    //新提现单
    public void OnNewWD(string key,float rmb, int state = 1)
    {
        // Marks an unseen withdrawal.
        localData.haveNewWD = true;
        AddWDRecord(key,DateTime.Now.ToString(),rmb, state);
    }

    //增加记录
    public void AddWDRecord(string key, string time, float rmb, int state = 1)
    {
        // A record that Contains already finds leaves totals and the save untouched; otherwise the
        // totals grow, which lowers GetReturnCash by the same rmb.
        RecordsData v_recordsData = new RecordsData(key, time, rmb, state);
        
        if (localData.records.Contains(v_recordsData))
        {
            return;
        }
        
        localData.records.Add(v_recordsData);
        localData.withdrawTimes++;
        localData.withdrawRmb += rmb;
        SaveData();
    }
    
    
    //清空记录
    public void ClearRecord()
    {
        // Only the record list is emptied; withdrawRmb and withdrawTimes keep their totals.
        localData.records.Clear();
        SaveData();
    }

    //增加临时数据
    public void AddTemporary(float ed)
    {
        // Adding an amount already present restarts its luckyTime countdown instead of adding a
        // second entry.
        if (localData.temporaryWD.Keys.Contains(ed))
        {
            localData.temporaryWD[ed] = DateTime.Now;
        }
        else
        {
            localData.temporaryWD.Add(ed, DateTime.Now);
        }
        UpdateWDList();
    }
    
    //保存数据
    public void SaveData()
    {
        // Writes the whole LocalData under loaclKey; PlayerPrefs-backed properties are stored
        // separately and are not part of this save.
        SaveGame.Save(loaclKey, localData);
    }
}
#endregion
