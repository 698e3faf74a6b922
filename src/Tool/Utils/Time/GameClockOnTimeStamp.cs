/*
 * Keeps a millisecond game clock: it gets a start time from a server response or the system clock,
 * then a background thread adds a second each second and publishes the stamp. Success and failure
 * flags are reactive, and the success flag turning true is what starts the counting thread, so
 * time only advances once a start time is known.
 */
using System;
using System.Threading;
using UniRx;
using UnityEngine;
using UnityEngine.Networking;

namespace Tool.Utils.Time
{
    public class GameClockOnTimeStamp : IGameClockOnTimestamp
    {
        /// <summary>
        /// Guards Init so the subscription and the time request happen once per instance.
        /// </summary>
        bool isInit = false;

        public UniRx.ReactiveProperty<double> UniRx_NowTimeStamp { get; set; } = new ReactiveProperty<double>();
        public UniRx.ReactiveProperty<DateTime> ServerDateTime { get; set; } = new ReactiveProperty<DateTime>();

        public UniRx.ReactiveProperty<bool> ServerDataSuccess { get; set; } = new ReactiveProperty<bool>(false);
        public UniRx.ReactiveProperty<bool> ServerDataFaild { get; set; } = new ReactiveProperty<bool>();

        public DateTime NowTime { get { return TimeExtension.TimestampToDateTimeOnMillisecons(NowTimeStamp); } }
        public double NowTimeStamp { get; set; }

        public Thread mClockThread { get; set; }

        public bool IsUseSystemTime { get; set; }

        public GameClockOnTimeStamp()
        {
            Init();
        }

        public void Init()
        {
            if (isInit) return;
            isInit = true;



            // ReactiveProperty emits its current false on subscribe and notifies only when the
            // value changes, so counting starts when the flag turns true.
            ServerDataSuccess.Subscribe(value =>
            {
                if (value)
                {
                    StartAutoReckon();
                }
            });

            if (IsUseSystemTime)
            {
                DateTime now = DateTime.Now;
                ServerDateTime.Value = now;
                ServerDataSuccess.Value = true;
                ServerDataFaild.Value = false;
            }
            else
            {
                GetDataFromServer();
            }

        }

        public void GetDataFromServer()
        {
            UnityEngine.Debug.Log("从服务器请求时间");
            // Clears the failure flag first so a retry reports a fresh result.
            ServerDataFaild.Value = false;
            MUniRxWWWRequest.AutoInit();
            MUniRxWWWRequest.Instance.GetWWW("http://game.example/api/apps/game/timestamp.action", (time, isSuccess) =>
            {
                if (isSuccess)
                {
                    // The response text is read as a millisecond timestamp and turned into a
                    // DateTime.
                    double timeStamp = time.AutoCheckString().TryParseDouble();
                    ServerDateTime.Value = TimeExtension.TimestampToDateTimeOnMillisecons(timeStamp);
                    ServerDataSuccess.Value = true;
                    ServerDataFaild.Value = false;
                }
                else
                {
                    ServerDataSuccess.Value = false;
                    ServerDataFaild.Value = true;
                }
            });
        }


        public void StartAutoReckon()
        {
            // Seeds the counter in milliseconds from the server time; the thread is marked
            // background so it does not keep the process alive on exit.
            NowTimeStamp = ServerDateTime.Value.DateTimeToTimeStampOnMillisecons();
            mClockThread = new Thread(AutoRunTime);
            mClockThread.IsBackground = true;
            mClockThread.Start();
        }

        /// <summary>
        /// Loops until the game ends, adding 1000 after each one-second sleep, so 5000 becomes 6000.
        /// UniRx_NowTimeStamp is set on this thread, so its subscribers run here and not on Unity's
        /// main thread.
        /// </summary>
        void AutoRunTime()
        {
            while (true)
            {
                Thread.Sleep(1000);
                NowTimeStamp += 1000;
                UniRx_NowTimeStamp.Value = NowTimeStamp;
            }
        }
    }

}
