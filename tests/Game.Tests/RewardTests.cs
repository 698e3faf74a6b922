/*
 * End-to-end tests of the reward screens. Each one launches the game through Play on a data folder
 * seeded with a returning player and opens a reward from the main view. It then checks the ad
 * placement logged, the popup, and the balance or pig count credited. Tests that check what is
 * kept either reopen a GameSession on the same DataFolder after disposing the first, or read the
 * saved localData.json. Yesterday and Half are shared seeds, and RewardRuleTests also uses Play
 * and Yesterday.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>The reward screens, from the start as a player plays them, past the first launch.</summary>
    public class RewardTests
    {
        /// <summary>
        /// Invariant culture keeps the date string independent of the machine's culture settings.
        /// </summary>
        internal static string Yesterday => DateTime.Now.AddDays(-1).ToString(CultureInfo.InvariantCulture);
        /// <summary>
        /// A localData seed whose withdrawRmb of 0.25 shows as 50% on the limited packet and on the
        /// reward popup.
        /// </summary>
        const string Half = "{\"withdrawRmb\":0.25,\"records\":[],\"temporaryWD\":{},\"event5\":[]}";

        /// <summary>Starts the game on a data folder past the first launch: 1.50 on the balance, signed in today unless told.</summary>
        internal static GameSession Play(GameServer server, string ints = "", string signed = null, string localData = null, string pigData = null)
        {
            // NewIdiomClick 1 goes before ints, which must be empty or start with a comma.
            // localData and pigData go in as name-value pairs.
            var game = new GameSession(server.Port, GameSession.Returning(",\"NewIdiomClick\":1" + ints, "1.5", signed, ("localData", localData), ("pigData", pigData)));
            // Every test starts after this 3 s wait, with launch popups such as SiginUI already
            // up.
            game.Run("wait 3");
            return game;
        }

        [Fact]
        public void SignInOpensOnLaunchWithThePastDaysMaskedAndPaysOnceADay()
        {
            using var server = new GameServer();
            string data;
            // Two sign-ins ending yesterday: day2 is masked and day3 is today's.
            using (var game = Play(server, ",\"SiginTimes\":2", Yesterday))
            {
                data = game.DataFolder;
                var sign = GameSession.Panel(game.Show(), "SiginUI");
                Assert.Contains("day2/imgMask: 已签到", sign);
                Assert.DoesNotContain("day3/imgMask", sign);
                // Signing runs daily_video, closes SiginUI and pays 0.10 with no pig. Getting it
                // takes the balance from 1.50 to 1.60.
                var popup = game.Show("tap SiginUI/btnSigin", "wait 1");
                Assert.Contains("ad: video daily_video", game.Log);
                Assert.DoesNotContain("== SiginUI", popup);
                Assert.Contains("AcquisitionRedUI/txtAdd: +0.10元", popup);
                Assert.DoesNotContain("imgPig", popup);
                var main = game.Show("tap AcquisitionRedUI/btnGet", "wait 3");
                Assert.Contains("MainUI/top/txtRmb: 1.60元", main);
                Assert.Contains("btnPig/txtPig: 0", main);
            }
            // The same data folder on the same day, so SiginUI doesn't open again.
            using var again = new GameSession(server.Port, data);
            Assert.DoesNotContain("== SiginUI", again.Show("wait 3"));
        }

        [Fact]
        public void WealthGodShowsTodaysAnswersAndPaysWithPigsUntilNoTimesAreLeft()
        {
            using var server = new GameServer();
            // DayHaveAnswer 120 is shown capped at 99 with the limit note, and WealthGodTimes 1
            // allows one open.
            using var game = Play(server, ",\"WealthGodTimes\":1,\"DayHaveAnswer\":120");
            var god = game.Show("tap MainUI/btnGod");
            Assert.Contains("WealthGodUI/txtLucky: 今日答对次数:99(今日已达上限)", god);
            Assert.Contains("WealthGodUI/txtSurplus: 今日剩余次数:1", god);
            var popup = game.Show("tap WealthGodUI/btnOpen", "wait 1");
            Assert.Contains("ad: video csd_video", game.Log);
            Assert.Contains("AcquisitionRedUI/imgPig/txtPigAdd: +10", popup);
            Assert.Contains("WealthGodUI/txtSurplus: 今日剩余次数:0", popup);
            // With 0 left, opening only shows a toast; the one open paid 10 pigs.
            var none = game.Show("tap AcquisitionRedUI/btnGet", "tap WealthGodUI/btnOpen", "wait 1.5");
            Assert.Contains("TopUI/textHint/Text: 今日剩余次数已用尽，请明日再来!", none);
            Assert.Contains("btnPig/txtPig: 10", none);
        }

        [Fact]
        public void SpellLuckGathersPlayersWhileOpenSharesThePacketAndCreditsItOnClose()
        {
            using var server = new GameServer();
            using var game = Play(server);
            // btnOpen can't be tapped until the 3.5 s gather has three players.
            Assert.Contains("SpellLuckUI/btnOpen [button, cannot tap]", game.Show("tap MainUI/btnLucky"));
            var open = GameSession.Panel(game.Show("wait 3.5"), "SpellLuckUI");
            Assert.Contains("当前共有3位拼手气玩家参与", open);
            Assert.Equal(3, Regex.Matches(open, "content/head/imgHead \\[image 本地群头像").Count);
            var rob = GameSession.Panel(game.Show("tap SpellLuckUI/btnOpen", "wait 1"), "RobRedUI");
            Assert.Contains("ad: video psq_hb_video", game.Log);
            Assert.Contains("RobRedUI/txtHave: 当前余额为1.50元", rob);
            Assert.Equal(3, Regex.Matches(rob, "redItem/txtName").Count);
            // Three entries; 王小明 got 0.30 and is the only best hand. Closing credits it, 1.50 +
            // 0.30 = 1.80 plus 10 pigs, and uses one of 20 tries.
            Assert.Matches("redItem/txtName: 王小明\\s+\\S+txtGet: 0.30元\\s+\\S+txtBest: 手气最佳", rob);
            Assert.Single(Regex.Matches(rob, "手气最佳"));
            Assert.Contains("== PiggyBankUI", game.Show("tap RobRedUI/pig"));
            var main = game.Show("tap PiggyBankUI/btnClose", "tap RobRedUI/btnBack", "wait 3");
            Assert.Contains("MainUI/top/txtRmb: 1.80元", main);
            Assert.Contains("btnPig/txtPig: 10", main);
            var again = game.Show("tap MainUI/btnLucky");
            Assert.Contains("拼手气剩余次数：19", again);
            Assert.Contains("当前共有3位拼手气玩家参与", again);
        }

        [Fact]
        public void TheLimitedRedPacketPaysThenItsButtonHidesAndComesBackWithACountdown()
        {
            using var server = new GameServer();
            using var game = Play(server, localData: Half);
            var limit = GameSession.Panel(game.Show("tap MainUI/btnLimit"), "LimitRedUI");
            Assert.Contains("LimitRedUI/txtPro: 50%", limit);
            var popup = game.Show("tap LimitRedUI/btnOpen", "wait 1");
            Assert.Contains("ad: video xs_hb_video", game.Log);
            Assert.DoesNotContain("== LimitRedUI", popup);
            Assert.Contains("== AcquisitionRedUI", popup);
            // After collecting, the button is gone for at least 177 s. It is back with a 09:5x
            // countdown by 181 s and gone again 600 s later.
            Assert.DoesNotContain("MainUI/btnLimit", game.Show("tap AcquisitionRedUI/btnGet", "wait 177"));
            Assert.Contains("MainUI/btnLimit/limitWDText: 09:5", game.Show("wait 4"));
            Assert.DoesNotContain("MainUI/btnLimit", game.Show("wait 600"));
        }

        [Fact]
        public void TheBubbleOpensItsRedPacketAndHides()
        {
            using var server = new GameServer();
            using var game = Play(server);
            // Tapping the bubble hides it and opens PaoPaoOpenUI, whose video pays 0.30.
            var pao = game.Show("tap MainUI/areaTarget/paopao2");
            Assert.DoesNotContain("MainUI/areaTarget/paopao2", pao);
            Assert.Contains("== PaoPaoOpenUI", pao);
            var popup = game.Show("tap PaoPaoOpenUI/btnOpen", "wait 1");
            Assert.Contains("ad: video bubble_hb_video", game.Log);
            Assert.DoesNotContain("== PaoPaoOpenUI", popup);
            Assert.Contains("AcquisitionRedUI/txtAdd: +0.30元", popup);
        }

        [Fact]
        public void TheRewardPopupShowsItsProgressAndCreditsTheBalanceAndBankWithFlyingIcons()
        {
            using var server = new GameServer();
            using var game = Play(server, localData: Half);
            var popup = GameSession.Panel(game.Show("tap MainUI/areaTarget/paopao2", "tap PaoPaoOpenUI/btnOpen", "wait 1"), "AcquisitionRedUI");
            Assert.Contains("AcquisitionRedUI/txtPro: 50%", popup);
            Assert.Contains("AcquisitionRedUI/imgPig/txtPigAdd: +10", popup);
            // With no draw chances, btnLucky only shows a toast and the popup stays open.
            var toast = game.Show("tap AcquisitionRedUI/btnLucky", "wait 1.5");
            Assert.Contains("TopUI/textHint/Text: 暂无抽奖机会，继续答题可获得抽奖提现机会", toast);
            Assert.Contains("== AcquisitionRedUI", toast);
            // Half a second after Get, the red and pig icons are flying on TopUI. Within 3 s more
            // they have landed and the balance and bank are credited.
            var fly = game.Show("tap AcquisitionRedUI/btnGet", "wait 0.5");
            Assert.Contains("TopUI/red/Text: 红包", fly);
            Assert.Contains("TopUI/pig/Text: 小猪", fly);
            var landed = game.Show("wait 3");
            Assert.DoesNotContain("TopUI/red", landed);
            Assert.Contains("MainUI/top/txtRmb: 1.80元", landed);
            Assert.Contains("btnPig/txtPig: 10", landed);
        }

        [Fact]
        public void ThePiggyBankPopsUpWhenFullAndWithdrawsThenTheNextRowBegins()
        {
            using var server = new GameServer();
            // 99 pigs of 100 is one short, so withdraw is disabled.
            using var game = Play(server, pigData: "{\"deposit\":99}");
            var bank = GameSession.Panel(game.Show("tap MainUI/top/btnPig"), "PiggyBankUI");
            Assert.Contains("PiggyBankUI/txtDeposit: 99/100", bank);
            Assert.Contains("PiggyBankUI/txtMoney: 存满100只小猪可提现0.3元", bank);
            Assert.Contains("PiggyBankUI/btnWD [button, cannot tap]", bank);
            // The bubble's 10 pigs fill the bank to 100, not 109, and the bank pops up by itself.
            var full = game.Show("tap PiggyBankUI/btnClose", "tap MainUI/areaTarget/paopao2", "tap PaoPaoOpenUI/btnOpen", "tap AcquisitionRedUI/btnGet", "wait 1");
            Assert.Contains("PiggyBankUI/txtDeposit: 100/100", full);
            Assert.Contains("btnPig/txtPig: 100", full);
            // Withdrawing pays 0.3 and empties the bank. The next row needs 100 again and pays
            // 0.5.
            var paid = game.Show("tap PiggyBankUI/btnWD", "wait 1");
            Assert.Contains("WithdrawSucceedUI/txtRmb: 0.3元", paid);
            Assert.Contains("PiggyBankUI/txtDeposit: 0/100", paid);
            Assert.Contains("可提现0.5元", paid);
            Assert.Contains("btnPig/txtPig: 0", paid);
        }

        [Fact]
        public void TheFirstLaunchOnALaterDayClearsTodaysCountersOnce()
        {
            using var server = new GameServer();
            string data;
            // Last login was yesterday with used counters: WealthGodTimes 0, SpellLuckTimes 3,
            // DayHaveAnswer 120. lastLoginTime is written in the sortable "s" format.
            using (var game = Play(server, ",\"WealthGodTimes\":0,\"SpellLuckTimes\":3,\"DayHaveAnswer\":120,\"SiginTimes\":1", Yesterday,
                       "{\"lastLoginTime\":\"" + DateTime.Now.AddDays(-1).ToString("s") + "\",\"luckyWithdrawTimes\":2,\"records\":[],\"temporaryWD\":{},\"event5\":[1]}"))
            {
                data = game.DataFolder;
                // With SiginTimes 1, this day's sign-in pays a 0.3 withdrawal instead of a packet.
                Assert.Contains("WithdrawSucceedUI/txtRmb: 0.3元", game.Show("tap SiginUI/btnSigin", "wait 1"));
                var god = game.Show("tap WithdrawSucceedUI/btnSure", "tap MainUI/btnGod");
                Assert.Contains("今日答对次数:0", god);
                Assert.Contains("今日剩余次数:20", god);
                Assert.Contains("拼手气剩余次数：20", game.Show("tap WealthGodUI/btnClose", "tap MainUI/btnLucky"));
                // Uses one Wealth God open so the relaunch can show whether the counters are
                // cleared again.
                game.Run("tap SpellLuckUI/btnClose", "tap MainUI/btnGod", "tap WealthGodUI/btnOpen");
            }
            var saved = File.ReadAllText(Path.Combine(data, "localData.json"));
            // The saved data has luckyWithdrawTimes 1, down from the seeded 2, and an empty
            // event5.
            Assert.Contains("\"luckyWithdrawTimes\": 1,", saved);
            Assert.Contains("\"event5\": []", saved);
            using var again = new GameSession(server.Port, data);
            // Relaunching on the same day gives 20 - 1 = 19, so the counters were not cleared a
            // second time.
            Assert.Contains("今日剩余次数:19", again.Show("wait 3", "tap MainUI/btnGod"));
        }
    }
}
