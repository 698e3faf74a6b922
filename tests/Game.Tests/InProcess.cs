using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>Tests that run the game's own classes in this process, one at a time.</summary>
    [CollectionDefinition("in-process", DisableParallelization = true)]
    public class InProcessCollection { }

    static class InProcess
    {
        /// <summary>A fresh data folder and the game's data loaded.</summary>
        public static void FreshData()
        {
            Application.UseDataFolder(GameSession.NewDataFolder());
            ConfigMgr.Instance.Init();
        }

        /// <summary>Steps game time, frame by frame.</summary>
        public static void Seconds(float seconds)
        {
            for (int i = 0; i < seconds * 30; i++) Engine.Frame();
        }
    }
}
