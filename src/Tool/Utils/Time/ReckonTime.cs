/*
 * Static holder for a player's run time, with reactive second and minute values and a saved record
 * under one fixed key.
 */
using System;
using UniRx;
using UnityEngine;

namespace Tool.Utils.Time
{
    /// <summary>
    /// 计算玩家的游戏时间
    /// 自动计算
    /// </summary>
    public class ReckonTime
    {
        public static ReactiveProperty<int> RunTime_Minute = new ReactiveProperty<int>();
        public static ReactiveProperty<int> RunTime_Second = new ReactiveProperty<int>();

        static RunTimeAttribute RunTime;
        static string DataKey = "Utils_ReckonTime";

        /// <summary>
        /// Reads 0 until a RunTimeAttribute has been set.
        /// </summary>
        public static int GetRunTime_Second
        {
            get
            {
                if (RunTime == null) return 0;
                return RunTime.Seconds;
            }
        }


        public ReckonTime()
        {
            Init();
        }

        public static void AutoRun()
        {
            new ReckonTime();
        }


        void Init()
        {
            LoadData();
            CheckGameRunForward();
        }

        void CheckGameRunForward()
        {
        }


        static void LoadData()
        {

        }
        /// <summary>
        /// Writes nothing while no record exists; otherwise saves it through SaveGamePro under
        /// DataKey.
        /// </summary>
        static void SaveData()
        {
            if (RunTime == null) return;
            BayatGames.SaveGamePro.SaveGame.Save(DataKey, RunTime);
        }
    }

    /// <summary>
    /// Saved record pairing a time with a count of seconds.
    /// </summary>
    public class RunTimeAttribute
    {
        public DateTime NowTime;
        public int Seconds;
    }
}
