/*
 * Holds the chat rooms' config tables and the saved chat state in one lazily built singleton,
 * whose constructor loads both. A fresh save is seeded with four random system messages; a save
 * whose guide is done starts a 35-second timer that appends random red-envelope records and raises
 * OnChatMessage for each. Every method that changes data writes the whole ChatData back under
 * chatDataKey through SavaData. UI code learns of new records through OnChatMessage, and
 * ChatRoomUI redraws whenever IsChatBack turns true.
 */
using BayatGames.SaveGamePro;
using EasyExcelGenerated;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.Events;

public class ChatRoomData
{
    private static ChatRoomData mInstace;
    public static ChatRoomData Instance
    {
        get
        {
            // The first access runs InitData, so ConfigMgr's config data must already be loaded by
            // then.
            if (mInstace == null)
            {
                mInstace = new ChatRoomData();
            }
            return mInstace;
        }
    }

    public List<FamilyConfig> familyConfigs;
    public List<LocalityConfig> localityConfigs;
    public List<NameConfig> nameConfigs;
    public List<KeywordConfig> keywordConfigs;
    public ChatData data;
    public RoomType currRoomType;

    public UniRx.ReactiveProperty<bool> IsChatBack = new UniRx.ReactiveProperty<bool>(false);

    public delegate void chatMessage(FamilyChatRecord mesd, int id);
    public event chatMessage OnChatMessage;

    /// <summary>
    /// Changing this key leaves earlier saves unread, so InitData would build a fresh state.
    /// </summary>
    public string chatDataKey = "chatDataKey";
    /// <summary>
    /// One generator shared by every random name, avatar, keyword reply and system number below.
    /// </summary>
    System.Random random = new System.Random();
    public ChatRoomData()
    {
        InitData();
    }
    public void InitData()
    {
        familyConfigs = ConfigMgr.Instance.mConfigData.GetList<FamilyConfig>();
        localityConfigs = ConfigMgr.Instance.mConfigData.GetList<LocalityConfig>();
        nameConfigs = ConfigMgr.Instance.mConfigData.GetList<NameConfig>();
        keywordConfigs = ConfigMgr.Instance.mConfigData.GetList<KeywordConfig>();
        // A null result is treated as no save, and a new state is built.
        data = SaveGame.Load<ChatData>(chatDataKey);
        if (data == null)
        {
            data = new ChatData();
            data.familyPro = 0;
            data.familyRedRecord = new List<int>();
            data.localityRecord = new List<FamilyChatRecord>();
            data.systemRecord = new List<string>();
            data.systemRecord2 = new List<int>();
            data.isGuide = false;
            // Each AddOneSystemMes call saves on its own, so the seeding saves four times before
            // the final save.
            for (int i = 0; i < 4; i++)
            {
                AddOneSystemMes();
            }
        }
        else if (data.isGuide)
        {
            // Timed red envelopes start here only when the saved guide is done; until then
            // RobRedUI starts them when the guide's envelope is taken.
            StartSendRed();
        }
        // Runs on both paths, so a freshly built state is stored at once.
        SavaData();
    }

    /// <summary>
    /// 定时发送红包
    /// </summary>
    public void StartSendRed()
    {
        // Each call starts its own timer, and every tick adds and saves one record.
        UniRx.Observable.Interval(TimeSpan.FromSeconds(35)).Subscribe(_ =>
        {
            var record = GetRandomRed();
            // GetRandomRed appends to the end, so this is the index of the record just added.
            int index = data.localityRecord.Count - 1;
            OnChatMessage?.Invoke(record, index);
        });
    }

    /// <summary>
    /// 发消息
    /// </summary>
    public void SendMess(int pro)
    {
        data.familyPro = pro;
        // Progress wraps before the last entry: with 10 family configs, a pro of 9 or more is
        // stored as 0.
        if (pro >= familyConfigs.Count - 1)
        {
            data.familyPro = 0;
        }
        SavaData();
    }

    /// <summary>
    /// 缓存数据
    /// </summary>
    public void SavaData()
    {
        SaveGame.Save(chatDataKey, data);
    }

    /// <summary>
    /// 动态添加消息
    /// </summary>
    public FamilyChatRecord OnSendMess(string mes)
    {
        AddUserMess(mes);
        // The first keyword whose word occurs anywhere in the message wins, so config order
        // decides priority.
        KeywordConfig word = keywordConfigs.Find(x => mes.Contains(x.word));
        if (word != null)
        {
            var content = word.value;
            // For this one keyword the value holds slash-separated replies; with "a/b/c" one of
            // the three is picked at random.
            if (word.word == "在哪？")
            {
                var v = word.value.Split('/');
                content = v[random.Next(v.Length)];
            }
            FamilyChatRecord record = new FamilyChatRecord();
            record.name = nameConfigs[random.Next(nameConfigs.Count)].name;
            // random.Next(101) gives an avatar number from 0 to 100 inclusive.
            record.head = $"本地群头像 ({random.Next(101)})";
            record.type = 1;
            record.content = content;
            record.isGet = false;
            data.localityRecord.Add(record);
            SavaData();
            return record;
        }
        // With no keyword match the user's own message is still stored and saved; only the reply
        // is missing.
        return null;
    }
    public void AddUserMess(string mes)
    {
        // Stored as an ordinary type-1 message with an empty avatar.
        FamilyChatRecord record = new FamilyChatRecord();
        record.name = "XXX";
        record.head = "";
        record.type = 1;
        record.content = mes;
        record.isGet = false;
        data.localityRecord.Add(record);
        SavaData();
    }

    /// <summary>
    /// 随机生成一个红包信息
    /// </summary>
    public FamilyChatRecord GetRandomRed()
    {
        // Type 3 marks a red envelope; it is appended unclaimed, which ChatRoomUI counts for its
        // local-group badge.
        FamilyChatRecord record = new FamilyChatRecord();
        record.name = nameConfigs[random.Next(nameConfigs.Count)].name;
        record.head = $"本地群头像 ({random.Next(101)})";
        record.type = 3;
        record.content = "";
        record.isGet = false;
        data.localityRecord.Add(record);
        SavaData();
        return record;
    }

    public FamilyChatRecord GetRandomUser()
    {
        // Only builds a random name and avatar; nothing is stored or saved.
        FamilyChatRecord record = new FamilyChatRecord();
        record.name = nameConfigs[random.Next(nameConfigs.Count)].name;
        record.head = $"本地群头像 ({random.Next(101)})";
        return record;
    }

    /// <summary>
    /// 添加系统消息
    /// </summary>
    public string AddOneSystemMes()
    {
        string name = nameConfigs[random.Next(nameConfigs.Count)].name;
        // Gives a number from 1 to 299.
        int mes2 = random.Next(1, 300);
        // systemRecord and systemRecord2 are parallel lists, and the same index pairs a name with
        // its number, so both must grow together.
        data.systemRecord.Add(name);
        data.systemRecord2.Add(mes2);
        SavaData();
        return name;
    }

    /// <summary>
    /// The whole object is what SaveGame stores and loads under chatDataKey.
    /// </summary>
    public class ChatData
    {
        /// <summary>
        /// 家族群消息进度
        /// </summary>
        public int familyPro;
        /// <summary>
        /// 红包领取记录
        /// </summary>
        public List<int> familyRedRecord;
        /// <summary>
        /// 本地消息记录
        /// </summary>
        public List<FamilyChatRecord> localityRecord;
        /// <summary>
        /// 系统消息
        /// </summary>
        public List<string> systemRecord;
        /// <summary>
        /// Number paired by index with the name at the same position in systemRecord.
        /// </summary>
        public List<int> systemRecord2;
        /// <summary>
        /// 是否引导
        /// </summary>
        public bool isGuide;
    }

    public class FamilyChatRecord
    {
        /// <summary>
        /// 名字
        /// </summary>
        public string name;
        /// <summary>
        /// 头像
        /// </summary>
        public string head;
        /// <summary>
        /// 1普通消息 2图片 3红包
        /// </summary>
        public int type;
        /// <summary>
        /// 内容
        /// </summary>
        public string content;
        /// <summary>
        /// 是否领取红包
        /// </summary>
        public bool isGet;
    }
}
