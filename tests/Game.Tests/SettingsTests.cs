/*
 * End-to-end tests of the settings, GM panel, exit dialog, resume ad and barrage, each driving a
 * GameSession against a GameServer. Tests that check persistence close the first session and open
 * a second one on the same DataFolder. They then look at both the audio log lines the launch
 * writes and the toggle states in the SettingUI dump.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class SettingsTests
    {
        /// <summary>A player past the guide with 1 yuan, signed in today, whose next question is the first quiz one.</summary>
        static string Returning()
        {
            // FirstEnter 2 gets past the guide, and HaveAnswer1 1 makes the next question the
            // first quiz one, answered by 四个.
            return GameSession.Returning(",\"FirstEnter\":2,\"AllHaveAnswer\":1,\"HaveAnswer1\":1");
        }

        [Fact]
        public void SettingsShowTheIdAndHeadSetTheVolumesAndAreKeptAcrossLaunches()
        {
            using var server = new GameServer();
            string data;
            using (var game = new GameSession(server.Port))
            {
                data = game.DataFolder;
                var open = GameSession.Panel(game.Show("wait 3", "tap MainUI/top/btnSetting"), "SettingUI");
                // The id is 16 lower-case hex digits.
                Assert.Matches(@"SettingUI/txtID: ID:[0-9a-f]{16}", open);
                Assert.Contains("SettingUI/imgHead [image WeChat/head]", open);
                Assert.Contains("SettingUI/tglMusic [toggle on]", open);
                // Turning music and sound off logs volume 0 for both Music and Bgm. \r is stripped
                // so the \n checks hold on either line ending.
                var off = game.Run("tap SettingUI/tglMusic", "tap SettingUI/tglSound", "tap SettingUI/tglVibrator");
                Assert.Contains("audio: Music volume 0\n", off.Replace("\r", ""));
                Assert.Contains("audio: Bgm volume 0\n", off.Replace("\r", ""));
            }
            using var again = new GameSession(server.Port, data);
            // The relaunch applies the kept 0 volumes at start, before any tap.
            var launch = again.Run("wait 3").Replace("\r", "");
            Assert.Contains("audio: Music volume 0\n", launch);
            Assert.Contains("audio: Bgm volume 0\n", launch);
            var shown = GameSession.Panel(again.Show("tap MainUI/top/btnSetting"), "SettingUI");
            Assert.Contains("tglVibrator [toggle off]", shown);
            Assert.Contains("tglMusic [toggle off]", shown);
            Assert.Contains("tglSound [toggle off]", shown);
            // Turning music back on restores volume 0.7.
            Assert.Contains("audio: Music volume 0.7", again.Run("tap SettingUI/tglMusic"));
            Assert.DoesNotContain("== SettingUI", again.Show("tap SettingUI/btnClose"));
        }

        [Fact]
        public void GmPanelAddsMoneySetsEcpmAndVideosForTheNextRewardAndSwitchesVideos()
        {
            using var server = new GameServer();
            using var game = new GameSession(server.Port, Returning());
            game.Run("wait 4", "tap MainUI/top/tglGM");
            Assert.Contains("ad: videos off", game.Run("tap GMUI/tglVideo"));
            // btnAddIcon adds 10, taking the balance from 1.00 to 11.00.
            var screen = game.Show("tap GMUI/btnAddIcon", "type GMUI/ecpmInput 400", "type GMUI/videoInput 50");
            Assert.Contains("MainUI/top/txtRmb: 11.00元", screen);
            Assert.DoesNotContain("== GMUI", screen = game.Show("tap MainUI/top/tglGM", "wait 1"));
            // 400 x (20 + 5) / 10000 x 0.6 for 50 videos x 0.5 for 11 yuan, a quarter of it: 0.06.
            var side = screen.Contains("btnLeft/Text: 四个") ? "btnLeft" : "btnRight";
            Assert.Contains("SettlementUI/right/txtAdd: +0.06元", game.Show("tap MainUI/answer/" + side));
        }

        [Fact]
        public void BackKeyShowsTheExitAdAndDialogThatStaysOrQuits()
        {
            using var server = new GameServer();
            using var game = new GameSession(server.Port);
            game.Run("wait 3");
            // Escape first runs the exit_game interstitial, then shows ExitUI. btnNo closes it and
            // btnQuit ends the session.
            Assert.Contains("ad: interstitial exit_game", game.Run("key escape"));
            Assert.Contains("ExitUI/btnQuit [button]", game.Show());
            Assert.DoesNotContain("== ExitUI", game.Show("tap ExitUI/btnNo"));
            game.Send("key escape", "tap ExitUI/btnQuit");
            Assert.True(game.Ended);
        }

        [Fact]
        public void ResumeShowsTheAwakenAdUnlessAnAdJustRanThenSpeechResumes()
        {
            using var server = new GameServer();
            using var game = new GameSession(server.Port, Returning());
            game.Run("wait 4");
            Assert.Contains("speech: paused", game.Run("pause"));
            // The first resume shows game_awaken and holds speech back.
            var first = game.Run("resume");
            Assert.Contains("ad: interstitial game_awaken", first);
            Assert.DoesNotContain("speech: resumed", first);
            // Straight after, there is no ad and speech resumes; 3 s later the ad shows again.
            var soon = game.Run("pause", "resume");
            Assert.Contains("speech: resumed", soon);
            Assert.DoesNotContain("game_awaken", soon);
            Assert.Contains("game_awaken", game.Run("wait 3", "pause", "resume"));
        }

        [Fact]
        public void BarrageScrollsNamesFromTheSheetAndItsToggleIsKeptAcrossLaunches()
        {
            // Groups 1 and 2 are the visible first and last characters of a masked name.
            var line = new Regex(@"barrage\d: 恭喜(.)\*\*\*(.)成功提现[\d.]+元");
            var names = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/EasyExcel/ChatRoomConfig_NameConfig_Sheet.json"));
            using var server = new GameServer();
            string data;
            using (var game = new GameSession(server.Port))
            {
                data = game.DataFolder;
                var on = line.Matches(game.Show("wait 3"));
                Assert.Equal(3, on.Count);
                // Each pair must be the first and last character of one quoted name in the sheet.
                foreach (Match m in on) Assert.Matches($"\"{m.Groups[1]}[^\"]*{m.Groups[2]}\"", names);
                // Turning the barrage off removes the lines, and a relaunch keeps it off until it
                // is toggled again.
                Assert.DoesNotMatch(line, game.Show("tap MainUI/top/tglBarrage"));
            }
            using var again = new GameSession(server.Port, data);
            var off = again.Show("wait 3");
            Assert.Contains("tglBarrage [toggle off]", off);
            Assert.DoesNotMatch(line, off);
            Assert.Equal(3, line.Matches(again.Show("tap MainUI/top/tglBarrage")).Count);
        }
    }
}
