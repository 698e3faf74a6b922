/*
 * Launches the game as its own process against a GameServer and checks the start-up path. It
 * covers the loading screen, a new player's first main screen, a splash ad shown only when the
 * same data folder is launched again, and reconnecting once a server appears. The second session
 * reuses the first session's DataFolder and opens only after the first is disposed.
 */
using Xunit;

namespace Game.Tests
{
    public class LaunchTests
    {
        [Fact]
        public void LoadingFillsThenTheMainScreenShowsTheBalanceCountsAndPigs()
        {
            using var server = new GameServer();
            string data;
            using (var game = new GameSession(server.Port))
            {
                data = game.DataFolder;
                var loading = game.Show("wait 0.5");
                Assert.Contains("== LoadingUI", loading);
                Assert.DoesNotContain("== MainUI", loading);
                // After 2 seconds in all, MainUI has replaced loading and shows a new player's
                // zeroed balance and counters.
                var main = game.Show("wait 1.5");
                Assert.DoesNotContain("== LoadingUI", main);
                var panel = GameSession.Panel(main, "MainUI");
                Assert.Contains("MainUI/top/txtRmb: 0.00元", panel);
                Assert.Contains("MainUI/lottery/txtPro: 0/3", panel);
                Assert.Contains("MainUI/top/btnPig/txtPig: 0", panel);
                Assert.Contains("MainUI/answer/txtProblem: 一年共有多少天?", panel);
                Assert.DoesNotContain("ad: splash", game.Log);
            }
            using (var again = new GameSession(server.Port, data))
            {
                Assert.Contains("ad: splash", again.Run("wait 2"));
            }
        }

        [Fact]
        public void WithTheServerDownReconnectAsksAgainAndHidesOnceItAnswers()
        {
            // Nothing listens on this free port yet, so the game's first requests fail.
            int port = GameServer.FreePort();
            using var game = new GameSession(port);
            var down = game.Show("wait 1");
            Assert.Contains("ReconnectUI/btnReconnect [button]", down);
            Assert.Contains("== LoadingUI", down);
            var again = game.Show("tap ReconnectUI/btnReconnect");
            Assert.Contains("ReconnectUI/btnReconnect [button]", again);
            // A server started on the same port is what the next reconnect reaches.
            using var server = new GameServer(port);
            var up = game.Show("tap ReconnectUI/btnReconnect", "wait 2");
            Assert.DoesNotContain("== ReconnectUI", up);
            Assert.Contains("MainUI/answer/txtProblem: 一年共有多少天?", up);
        }
    }
}
