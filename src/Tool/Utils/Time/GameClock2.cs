/*
 * Gives one shared clock, built on first read.
 */
namespace Tool.Utils.Time
{
    public class GameClock2
    {
        private static IGameClockOnTimestamp mGameClock;

        public static IGameClockOnTimestamp GameClock
        {
            get
            {
                if (mGameClock == null) mGameClock = new GameClockOnTimeStamp();
                return mGameClock;
            }
        }

        /// <summary>
        /// Unity calls this at startup, so reading GameClock builds the clock and starts its time
        /// request early.
        /// </summary>
        [UnityEngine.RuntimeInitializeOnLoadMethod]
        public static void AutoRun()
        {
            IGameClockOnTimestamp clock = GameClock;
        }
    }
}
