/*
 * Drives the lottery and withdrawal flow in a game process. Start writes a returning player with
 * two of a three-answer tier done and one answer remaining, plus optional saved localData, and
 * waits for the main screen. AnswerRight reads the question off the screen, finds its right answer
 * in the game's own answer sheet, taps the matching side, and dismisses the settlement so the next
 * question shows. The tests combine the two to reach a draw, then check the draw, withdrawals,
 * records and a failed withdrawal with the server gone.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    public class MoneyTests
    {
        /// <summary>A player past the first launch, one right answer short of the first draw, a quiz question next.</summary>
        internal static GameSession Start(GameServer server, string ints = "", string local = null, string rmb = "1")
        {
            // Two right answers with LuckySurplus 1 and LuckyWard 3 leave one answer before a
            // draw. A null local leaves localData.json unwritten.
            var game = new GameSession(server.Port, GameSession.Returning(",\"HaveAnswer1\":1,\"AllHaveAnswer\":1,\"AllRightAnswer\":2,\"LuckySurplus\":1,\"LuckyWard\":3" + ints,
                rmb, null, ("localData", local == null ? null : "{\"records\":[],\"event5\":[],\"temporaryWD\":{}," + local + "}")));
            // 2.5 s carries loading through to MainUI.
            game.Run("wait 2.5");
            return game;
        }

        /// <summary>
        /// The answer sheet is read once, from the build output, for all tests.
        /// </summary>
        static readonly JArray Questions = JArray.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/EasyExcel/GameConfigs_AnswerConfig_Sheet.json")));

        /// <summary>Taps the right answer of the quiz question on the screen and goes on to the next one.</summary>
        internal static string AnswerRight(GameSession game)
        {
            var screen = game.Show("wait 1");
            var subject = Regex.Match(screen, "txtProblem: (.*)").Groups[1].Value;
            // First throws if the shown question is missing from the sheet.
            var right = (string)Questions.First(q => (string)q["_subject"] == subject)["_right"];
            // The line ending is part of the match, so a left label that merely starts with the
            // answer does not count; otherwise the right button is used.
            var side = screen.Contains("btnLeft/Text: " + right + "\n") ? "btnLeft" : "btnRight";
            // The waits let the result and settlement appear, then the next question load.
            return game.Run("tap MainUI/answer/" + side, "wait 2.5", "tap SettlementUI/btnNext2", "wait 0.5");
        }

        [Fact]
        public void RightAnswersFillTheTierThenTheChanceCountsDownAndExpiresIntoTheNext()
        {
            using var server = new GameServer();
            // One of four answers wrong: the answered count runs one ahead of the right ones.
            using var game = Start(server, ",\"AllHaveAnswer\":4,\"AllRightAnswer\":3");
            var main = GameSession.Panel(game.Show(), "MainUI");
            // 2 of 3 right answers fills 67% of the bar.
            Assert.Contains("txtLotteryRight: 继续答对1道题可抽奖！\nMainUI/lottery/txtPro: 2/3\nMainUI/lottery/imgPro [image 67%]", main);
            // The first message of a run is hidden as TopUI starts (TopUI.Start), so the button is tapped twice.
            Assert.Contains("TopUI/textHint/Text: 暂无抽奖机会，继续答题可获得抽奖提现机会", game.Show("tap MainUI/lottery/btnLottery", "wait 0.1", "tap MainUI/lottery/btnLottery"));
            AnswerRight(game);
            var chance = game.Show();
            Assert.Contains("MainUI/lottery/txtPro: 3/3", chance);
            // The chance starts a ten-minute countdown; the pattern accepts 09:50 to 09:59.
            Assert.Matches("txtLotteryRight: 本次抽奖时间剩余09:5\\d", chance);
            Assert.Contains("UIGuidePanel/hintObj/txtStr: 恭喜获得抽奖机会！快去抽奖吧", chance);
            Assert.Matches("WithdrawUI/lottery/txtTime: 本次抽奖机会即将失效！剩余09:5\\d", game.Show("tap UIGuidePanel/clickGoOn", "tap MainUI/top/btnWD"));
            // 601 s passes ten minutes, so the chance expires unused. The next tier of 5 starts at
            // 0/5 while the right total stays at 4.
            var next = game.Show("tap WithdrawUI/top/btnClose", "wait 601");
            Assert.Contains("txtLotteryRight: 继续答对5道题可抽奖！\nMainUI/lottery/txtPro: 0/5", next);
            Assert.Contains("MainUI/lottery/txtRight: 答对:4\n", next);
            AnswerRight(game);
            // One more right answer counts toward the new tier: 5 right in all, 1/5.
            var first = game.Show();
            Assert.Contains("MainUI/lottery/txtRight: 答对:5\n", first);
            Assert.Contains("MainUI/lottery/txtPro: 1/5", first);
        }

        [Fact]
        public void TheDrawStopsOnTheChosenSlotWithdrawsItAndTheNextTierBegins()
        {
            using var server = new GameServer();
            using var game = Start(server);
            AnswerRight(game);
            var lucky = GameSession.Panel(game.Show("tap MainUI/lottery/btnLottery", "wait 0.5"), "LuckyUI");
            Assert.Contains("listItems/item0/txtValue: 0.3元", lucky);
            Assert.Contains("listItems/item7/txtValue: 10元", lucky);
            // The draw tap first plays a video ad, and the button cannot be tapped while the draw
            // spins.
            Assert.Contains("ad: video cjtx_video", game.Run("tap LuckyUI/btnLucky", "wait 2"));
            Assert.Matches("LuckyUI/btnLucky \\[button, cannot tap\\]", game.Show());
            // 4 more seconds end the draw on slot 0. It withdraws 0.3, slot 7 changes from 10元 to
            // 15元, and the saved key is lucky03_1.
            var done = game.Show("wait 4");
            Assert.Single(Regex.Matches(done, "imgHL"));
            Assert.Contains("LuckyUI/listItems/item0/imgHL", done);
            Assert.Contains("WithdrawSucceedUI/txtRmb: 0.3元", done);
            Assert.Contains("listItems/item7/txtValue: 15元", done);
            Assert.Contains("LuckyUI/txtHint: 还需答对5题可提现", done);
            Assert.Contains("\"key\": \"lucky03_1\"", File.ReadAllText(Path.Combine(game.DataFolder, "localData.json")));
            Assert.Contains("MainUI/lottery/txtPro: 0/5", game.Show("tap WithdrawSucceedUI/btnSure", "tap LuckyUI/btnClose"));
        }

        [Fact]
        public void TheWithdrawScreenListsAmountsAndConditionsAndPaysTheNewcomerAfterTenRightAnswers()
        {
            using var server = new GameServer();
            // Ten right answers meet the newcomer condition, and the fresh 10元 temporary amount
            // shows with its countdown.
            using var game = Start(server, ",\"AllRightAnswer\":10", $"\"temporaryWD\":{{\"10\":\"{DateTime.Now:o}\"}}");
            var screen = game.Show("tap MainUI/top/btnWD");
            Assert.Contains("analytics: newer_guide 引导点击新人提现", game.Log);
            var wd = GameSession.Panel(screen, "WithdrawUI");
            // The ID is 16 lowercase hex digits.
            Assert.Matches("WithdrawUI/top/txtID: ID:[0-9a-f]{16}", wd);
            Assert.Contains("tglList/tgl0 [toggle on]\nWithdrawUI/tglList/tgl0/Label: 0.3元\nWithdrawUI/tglList/tgl0/imgTag [image newWD]", wd);
            Assert.Contains("tgl1/Label: 10元\nWithdrawUI/tglList/tgl1/imgTag [image timeWD]\nWithdrawUI/tglList/tgl1/time/txtTime: 09:5", wd);
            Assert.Contains("txtExplainPro: 进度:100.00%", wd);
            Assert.Contains("WithdrawUI/Rule/Text: 1.新人答对10题", game.Show("tap WithdrawUI/btnQuastion"));
            Assert.DoesNotContain("WithdrawUI/Rule", game.Show("tap WithdrawUI/Rule/btnOk"));
            Assert.Contains("ad: user agreement", game.Run("tap WithdrawUI/btnUser"));
            Assert.Contains("ad: privacy policy", game.Run("tap WithdrawUI/btnPrivacy"));
            var paid = game.Show("tap WithdrawUI/btnWD", "wait 0.5");
            Assert.Contains("WithdrawSucceedUI/txtRmb: 0.3元", paid);
            // Once paid, the 0.3 toggle is off, cannot be tapped and carries the withdrawn tag.
            Assert.Contains("tglList/tgl0 [toggle off, cannot tap]\nWithdrawUI/tglList/tgl0/Label: 0.3元\nWithdrawUI/tglList/tgl0/imgTag [image haveWD]", paid);
            var records = GameSession.Panel(game.Show("tap WithdrawSucceedUI/btnSure", "tap WithdrawUI/top/btnRecord"), "WithdrawRecordUI");
            Assert.Matches("Content/item/txtTime: .+\n.*Content/item/txtRmb: 0.3元\n.*Content/item/txtState: 提现成功", records);
        }

        [Fact]
        public void WithTheServerDownTheWithdrawalFailsWithAMessageAndRecordsNothingUntilItAnswers()
        {
            int port;
            GameSession game;
            // The server is disposed once WithdrawUI is open, while the game lives on in its own
            // using block.
            using (var server = new GameServer())
            {
                port = server.Port;
                game = Start(server, ",\"AllRightAnswer\":10,\"NewGUIDWD\":3");
                // TopUI hides the first message of a run as it starts; the lottery's message takes that place.
                game.Run("tap MainUI/lottery/btnLottery", "tap MainUI/top/btnWD");
            }
            using (game)
            {
                var failed = game.Show("tap WithdrawUI/btnWD", "wait 0.5");
                Assert.Contains("TopUI/textHint/Text: 提现失败：Cannot connect to destination host", failed);
                // The failure keeps 0.3 selected and adds no record.
                Assert.Contains("tglList/tgl0 [toggle on]", failed);
                Assert.DoesNotContain("Content/item", game.Show("tap WithdrawUI/top/btnRecord"));
                // A new server on the same port lets the same withdrawal succeed, and exactly one
                // record is listed.
                using var again = new GameServer(port);
                Assert.Contains("WithdrawSucceedUI/txtRmb: 0.3元", game.Show("tap WithdrawRecordUI/btnClose", "tap WithdrawUI/btnWD", "wait 0.5"));
                Assert.Single(Regex.Matches(game.Show("tap WithdrawSucceedUI/btnSure", "tap WithdrawUI/top/btnRecord"), "txtRmb: 0.3元"));
            }
        }
    }
}
