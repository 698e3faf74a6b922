using System;
using UniRx;

namespace Tool.Utils.Time
{
    /// <summary>
    /// The game clock: whether the server time arrived, the current time, and a new request.
    /// </summary>
    public interface IGameClockOnTimestamp
    {
        ReactiveProperty<bool> ServerDataSuccess { get; set; }
        ReactiveProperty<bool> ServerDataFaild { get; set; }
        DateTime NowTime { get; }
        void GetDataFromServer();
    }
}
