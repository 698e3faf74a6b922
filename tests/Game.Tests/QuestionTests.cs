/*
 * End-to-end tests of the question screens. Each test starts a GameServer and a GameSession on its
 * port, optionally seeded with saved data, and drives the game with text commands such as tap,
 * wait and key. Show returns a dump of the screen after the commands, with panel headers like "==
 * SettlementUI" and lines like "path/Text: value". Run returns the log lines the commands produced
 * (speak, ad, analytics), and the tests check both. The helpers build returning players, tap a
 * button by its label and check several parts of a screen at once.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    public class QuestionTests
    {
        /// <summary>
        /// Prefixes that take an index: Word + 1 taps "MainUI/idiom/wordArea/word1", and Cell + 43
        /// taps cell43.
        /// </summary>
        const string Word = "tap MainUI/idiom/wordArea/word", Cell = "tap MainUI/idiom/idiomArea/cell";

        /// <summary>A player past the first launch and the research, signed in today, with 1 yuan and these ints.</summary>
        static GameSession Returning(GameServer server, string ints)
        {
            // ints is pasted after NewLucky, so it must be empty or begin with a comma, as the
            // strings the tests pass do.
            return new GameSession(server.Port, GameSession.Returning(",\"NewLucky\":1" + ints));
        }

        /// <summary>Taps the button that shows this text, then shows the screen after the commands.</summary>
        static string Tap(GameSession game, string screen, string text, params string[] then)
        {
            // The multiline anchors match one dump line whose text is exactly the label, with a
            // trailing \r allowed. Regex.Escape keeps characters such as ? literal, and group 1 is
            // the path of the button that owns the Text.
            var m = Regex.Match(screen, "^(\\S+)/Text: " + Regex.Escape(text) + "\r?$", RegexOptions.Multiline);
            // On a miss, the failure message carries the whole screen.
            Assert.True(m.Success, $"no {text} on:\n{screen}");
            return game.Show(new[] { "tap " + m.Groups[1].Value }.Concat(then).ToArray());
        }

        static void Has(string screen, params string[] parts)
        {
            foreach (var part in parts) Assert.Contains(part, screen);
        }

        [Fact]
        public void FirstLaunchGuidesToTheNewPlayerRewardThenTheResearchThenTheFirstQuestion()
        {
            using var server = new GameServer();
            using var game = new GameSession(server.Port);
            // At 2.7 s the main view is up but NewGuide1UI is not; it appears by 3.0 s.
            var main = game.Show("wait 2.7");
            Has(main, "btnLeft/Text: 100天", "btnRight/Text: 365天");
            Assert.DoesNotContain("== NewGuide1UI", main);
            Assert.Contains("NewGuide1UI/txtNum: 答对10道题", game.Show("wait 0.3"));
            var finger = game.Show("tap NewGuide1UI/btnClose");
            Assert.DoesNotContain("== NewGuide1UI", finger);
            Assert.Contains("UIGuidePanel/finger/Text", finger);
            // A wrong answer turns its button red and disables it, and the right one then pays
            // 0.30.
            Assert.Contains("MainUI/answer/btnLeft [button, cannot tap] [image red]", game.Show("tap MainUI/answer/btnLeft"));
            Assert.Contains("SettlementUI/right/txtAdd: +0.30元", game.Show("tap MainUI/answer/btnRight"));
            var research = game.Show("tap SettlementUI/right/btnMoreNew");
            Has(research, "top/txtRmb: 0.30元", "UserResearchUI/txtQustion: 您的性别是？（1/2）");
            Assert.DoesNotContain("== UIGuidePanel", research);
            Assert.Contains("您的年龄区间是？（2/2）", game.Show("tap UserResearchUI/Q1/btnGirl"));
            // Choosing the age finishes the research and the first question is spoken. Analytics
            // records both answers.
            Assert.Contains("speak: 一年有几个季节？", game.Run("tap UserResearchUI/Q2/btn2"));
            var first = game.Show();
            Assert.DoesNotContain("== UserResearchUI", first);
            Has(first, "txtLevel: 第1题");
            Assert.Contains("analytics: research 年龄:18-30岁_性别:女", game.Log);
        }

        [Fact]
        public void AQuizIsSpokenUntilAnsweredAndAWrongAnswerTurnsRedThenTheSettlementShowsEitherSide()
        {
            using var server = new GameServer();
            // ContinuousRight 2 lets the next question show the streak reset to 连对x0 after the
            // wrong answer.
            using var game = Returning(server, ",\"HaveAnswer1\":1,\"AllHaveAnswer\":1,\"ContinuousRight\":2");
            Assert.Contains("speak: 一年有几个季节？", game.Run("wait 2"));
            var quiz = game.Show();
            Assert.Contains("MainUI/answer/btnLeft [button, cannot tap]", quiz);
            // While unanswered, the question is spoken again after 10 more seconds; once it is
            // answered, no speak line follows.
            Assert.Contains("speak: 一年有几个季节？", game.Run("wait 10"));
            var wrong = Tap(game, quiz, "三个");
            Assert.Matches("btn(Left|Right) \\[button, cannot tap\\] \\[image red\\]", wrong);
            Assert.Contains("SettlementUI/wrong/txtNeed: 还需答对3道题，即可抽奖哦", wrong);
            Assert.DoesNotContain("speak:", game.Run("wait 10"));
            var next = game.Show("tap SettlementUI/btnNext2", "wait 1");
            // 1.00 is the balance from Returning; the right answer then adds 0.08.
            Has(next, "txtProblem: 太阳从哪边升起？", "top/txtRmb: 1.00元", "txtContinuousRight: 连对x0");
            Has(Tap(game, next, "东边"), "right/txtAdd: +0.08元", "right/txtNeed2: 距离下次抽奖还差3题");
        }

        [Fact]
        public void NextPaysAndCountsWithInterstitialsByThePlacementAVideoPastTheCountedPressesReviveAndMore()
        {
            using var server = new GameServer();
            // HaveAnswer1 4 makes the first question the 竹子 quiz, and NewIdiomClick 1 skips the
            // idiom guide for the 6th.
            using var game = Returning(server, ",\"HaveAnswer1\":4,\"AllHaveAnswer\":5,\"NewIdiomClick\":1,\"ContinuousRight\":0");
            Assert.Contains("right/btnNext [button]", Tap(game, game.Show("wait 3"), "竹子", "wait 2"));
            // The first Next shows the win_close_half interstitial and pays 0.08, taking the
            // balance from 1.00 to 1.08.
            Assert.Contains("ad: interstitial win_close_half", game.Run("tap SettlementUI/right/btnNext"));
            Has(game.Show("wait 0.2"), "top/txtRmb: 1.08元", "txtLevel: 第6题", "连对x1", "txtRight: 答对:1");
            // Tiles 1 and 2, a tap on cell 43, then tile 0 fill the idiom wrongly and lose it.
            var lost = game.Show(Word + 1, Word + 2, Cell + 43, Word + 0);
            Assert.Contains("SettlementUI/wrong/btnRevive [button]", lost);
            Assert.Contains("ad: video revive_video", game.Run("tap SettlementUI/wrong/btnRevive"));
            var revived = game.Show();
            Assert.DoesNotContain("== SettlementUI", revived);
            // Revive keeps the filled cells and leaves cells 20 and 40 open, so tiles 2 and 0
            // finish it.
            Has(revived, "cell20..: . . . [ :quastion]", "cell40..: . . . [ :check]");
            game.Run(Word + 2, Word + 0, "wait 2");
            // This Next shows no interstitial, and the balance still rises to 1.15.
            Assert.DoesNotContain("ad: interstitial", game.Run("tap SettlementUI/right/btnNext"));
            var quiz = game.Show("wait 1.1");
            Assert.Contains("top/txtRmb: 1.15元", quiz);
            Tap(game, quiz, "0度", "wait 2");
            // The next Next plays win_qthb_video instead, and VideoRedUI adds 0.30: 1.15 to 1.45.
            // btnMore on the one after adds 0.30 more, reaching 1.75.
            Assert.Contains("ad: video win_qthb_video", game.Run("tap SettlementUI/right/btnNext"));
            Has(game.Show(), "VideoRedUI/txtMore: +0.30元", "top/txtRmb: 1.45元", "txtLevel: 第8题");
            Tap(game, game.Show("wait 1.1"), "七种", "wait 2");
            Assert.Contains("ad: video win_hb_video", game.Run("tap SettlementUI/right/btnMore"));
            Assert.Contains("top/txtRmb: 1.75元", game.Show());
        }

        [Fact]
        public void TheFirstIdiomGuidesTheFingerFillsFromTilesGivesATileBackAndLightsWholeIdioms()
        {
            using var server = new GameServer();
            using var game = Returning(server, ",\"HaveAnswer1\":2,\"AllHaveAnswer\":3");
            const string guide = "UIGuidePanel/hintObj/txtStr: 点击，组成第一个成语";
            // Cells 12-14 hold 一心一 and cell 15 is the checked blank. The guide text stays up until
            // the idiom is won.
            Has(game.Show("wait 2.5"), "cell10..: . . [一:defult] [心:defult] [一:defult] [ :check] .", "word0/Text: 想", guide);
            // A wrong tile fills the cell and is disabled; tapping the filled cell gives the tile
            // back.
            Has(game.Show(Word + 0), "[一:defult] [想:wrong]", "word0 [button, cannot tap]", guide);
            Has(game.Show(Cell + 15), "[一:defult] [ :check]", "word0 [button]");
            // 意 completes the row, which turns right and moves the check to row 2.
            Has(game.Show(Word + 1), "cell10..: . . [一:right] [心:right] [一:right] [意:right]", "20..: . . . [ :check]");
            var won = game.Show(Word + 0, Word + 2);
            Assert.Contains("SettlementUI/right/txtAdd: +0.08元", won);
            Assert.DoesNotContain("== UIGuidePanel", won);
        }

        [Fact]
        public void AHintFlashesTheRightAnswerOrFillsTheSelectedCellAndWithNoneLeftAnInterstitialGivesThree()
        {
            using var server = new GameServer();
            using var game = Returning(server, ",\"HaveAnswer1\":2,\"AllHaveAnswer\":2,\"NewIdiomClick\":1");
            var quiz = game.Show("wait 3");
            // With one hint, the first tap flashes the right answer's button with a colour and
            // leaves the wrong one plain. The count then reads 看视频.
            Assert.Contains("MainUI/btnHint/txtNum: 1", quiz);
            string right = Regex.Match(quiz, "(\\S+)/Text: 东边").Groups[1].Value;
            string wrong = Regex.Match(quiz, "(\\S+)/Text: 西边").Groups[1].Value;
            var flash = game.Show("tap MainUI/btnHint");
            Has(flash, right + " [button] [image RGBA", "btnHint/imgVideo/Text: 看视频");
            Assert.DoesNotContain(wrong + " [button] [image", flash);
            // Tapping again with none left runs the tips_int interstitial and gives 3 hints.
            Assert.Contains("ad: interstitial tips_int", game.Run("tap MainUI/btnHint"));
            Assert.Contains("MainUI/btnHint/txtNum: 3", game.Show());
            // On the idiom after the quiz, a hint fills the selected cell with the right
            // character, 意, and uses one of the 3.
            var idiom = game.Show("tap " + right, "wait 2", "tap SettlementUI/right/btnNext", "wait 0.2", "tap MainUI/btnHint");
            Has(idiom, "[一:right] [意:right]", "MainUI/btnHint/txtNum: 2");
        }
    }
}
