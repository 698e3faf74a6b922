/*
 * Checks GameData's money rules in this process, then through full game screens. Fresh loads
 * config, sets ecpm and ltv, writes localData.json with empty records plus any extra members, and
 * loads it, so each MoneyRuleTests case starts from known saved state. MoneyScreenRuleTests runs
 * game processes through MoneyTests.Start and AnswerRight, which place the player one right answer
 * short of a draw. It then checks where the draw lands and what each withdrawal amount asks for.
 */
using System;
using System.IO;
using BayatGames.SaveGamePro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    [Collection("in-process")]
    public class MoneyRuleTests
    {
        static GameData Fresh(string local = "")
        {
            InProcess.FreshData();
            ConfigMgr.Instance.ecpm = 100;
            ConfigMgr.Instance.ltv = 2;
            // local must hold JSON members without a leading comma, since they are spliced after
            // event5.
            File.WriteAllText(Path.Combine(Application.persistentDataPath, "localData.json"), "{\"records\":[],\"event5\":[]," + local + "}");
            GameData.Instance.localData = SaveGame.Load<GameData.LocalData>("localData");
            return GameData.Instance;
        }

        [Fact]
        public void TheTierFollowsTheDrawsMadeRefillsOnlyWhenUsedUpAndRepeatsTheLastRow()
        {
            var d = Fresh();
            d.GetDrawConfig();
            // A fresh player's first tier asks for 3 right answers, all still remaining.
            Assert.Equal((3, 3), (d.LuckySurplus, d.LuckyWard));
            d.AllRightAnswer++;
            d.AllRightAnswer++;
            d.GetDrawConfig();
            // Each right answer counts LuckySurplus down: 3 - 2 = 1.
            Assert.Equal((1, 3), (d.LuckySurplus, d.LuckyWard));
            d.AllRightAnswer++;
            d.AllRightAnswer++;
            // Two more right answers stop at 0 rather than going to -1.
            Assert.Equal(0, d.LuckySurplus);
            d.isCanLucky = true;
            // With a chance pending, UpdateLucky uses it up and loads the next tier: 5 answers,
            // with 0.08 as the tier's second value.
            d.UpdateLucky();
            Assert.Equal((5, 5, false, 0.08f), (d.LuckySurplus, d.LuckyWard, d.isCanLucky, d.currDrawConfig.Item2));
            // With nine draws made and none left, the tier lookup runs past the table and gets the
            // last row again.
            d.LuckyTimes = 9;
            d.LuckySurplus = 0;
            d.GetDrawConfig();
            Assert.Equal((8, 30f), (d.LuckyWard, d.currDrawConfig.Item8));
        }

        [Fact]
        public void AWithdrawalIsRecordedOnceLowersWhatTheDrawPaysAndMovesTheLuckyKeyOn()
        {
            var d = Fresh();
            // With no withdrawals, and with ecpm 100 and ltv 2, GetReturnCash gives 0.4.
            Assert.Equal(0.4f, d.GetReturnCash(), 3);
            // 0.3 has a lucky key with suffix 1; 0.4 has none and gets the empty string.
            Assert.Equal("lucky03_1", d.GetRepetitionKey(0.3f));
            Assert.Equal("", d.GetRepetitionKey(0.4f));
            d.OnLuckyWD("lucky03_1", 0.3f);
            var first = d.localData.records[0];
            // Adding the same key, time and amount again must not create a second record.
            d.AddWDRecord(first.key, first.time, first.rmb);
            Assert.Single(d.localData.records);
            // After the withdrawal the key's suffix moves on to 2, and GetReturnCash drops from
            // 0.4 to 0.1.
            Assert.Equal("lucky03_2", d.GetRepetitionKey(0.3f));
            Assert.Equal(0.1f, d.GetReturnCash(), 3);
            d.OnNewWD("defult03", 0.3f);
            d.FakeLuckyPro = 0.2f;
            Assert.Equal(0.2f, d.GetReturnCash(), 3);
            var saved = SaveGame.Load<GameData.LocalData>("localData");
            // The saved file holds both records, 2 withdrawals totalling 0.3 + 0.3 = 0.6, and the
            // new-withdrawal flag.
            Assert.Equal((2, 2f, 0.6f, true), (saved.records.Count, saved.withdrawTimes, saved.withdrawRmb, saved.haveNewWD));
        }

        [Fact]
        public void TemporaryAmountsLastTenMinutesFromTheirLastAward()
        {
            // Amount 10 was awarded exactly 600 s ago and 15 only 590 s ago, on either side of the
            // ten-minute limit.
            var d = Fresh($"\"temporaryWD\":{{\"10\":\"{DateTime.Now.AddSeconds(-600):o}\",\"15\":\"{DateTime.Now.AddSeconds(-590):o}\"}}");
            d.CheckTemporaryWD();
            // Only 15 survives; 10, at exactly 600 s, has expired.
            Assert.Equal(new[] { 15f }, d.localData.temporaryWD.Keys);
            d.AddTemporary(15);
            d.AddTemporary(51);
            // Awarding 15 again renews its time instead of adding a duplicate.
            Assert.True(d.localData.temporaryWD[15] > DateTime.Now.AddSeconds(-5));
            // Both temporary amounts take their sorted places among the fixed ones.
            Assert.Equal(new[] { 0.3f, 15, 20, 50, 51, 100, 200, 300 }, d.withdrawList);
        }
    }

    public class MoneyScreenRuleTests
    {
        [Theory]
        [InlineData("\"withdrawRmb\":-0.6,\"luckyWithdrawTimes\":1", "item5/imgHL.*WithdrawSucceedUI/txtRmb: 1元")]
        [InlineData("\"withdrawRmb\":-0.2,\"luckyWithdrawTimes\":1", "item2/imgHL.*WithdrawSucceedUI/txtRmb: 0.5元")]
        [InlineData("\"withdrawRmb\":0.4,\"luckyWithdrawTimes\":0", "item3/imgHL.*bigPopup/txtBig: 51元提现机会\nLuckyUI/bigPopup/txtHint2: 距离下次抽奖还需答对5题")]
        [InlineData("\"withdrawRmb\":0.4,\"luckyWithdrawTimes\":1", "item1/imgHL.*cashPopup/txtAdd: \\+0\\.\\d\\d元|item3/imgHL.*txtBig: 51元提现机会|item7/imgHL.*txtBig: 10元提现机会")]
        public void TheDrawSnapsWhatItCanPayToAWithdrawalSlotOrElseGivesAChanceOrCash(string local, string landed)
        {
            using var server = new GameServer();
            using var game = MoneyTests.Start(server, ",\"NewLucky\":1", local);
            MoneyTests.AnswerRight(game);
            var screen = game.Show("tap MainUI/lottery/btnLottery", "tap LuckyUI/btnLucky", "wait 6.5");
            // In every case exactly one slot is highlighted and slot 7 shows 15元.
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(screen, "imgHL"));
            Assert.Matches("(?s)" + landed, screen);
            Assert.Contains("listItems/item7/txtValue: 15元", screen);
        }

        [Fact]
        public void EachAmountAsksForItsOwnConditions()
        {
            using var server = new GameServer();
            // Six right answers, 30 consecutive days, a fresh 10元 temporary amount and a balance
            // of 20.
            using var game = MoneyTests.Start(server, ",\"AllRightAnswer\":6,\"TotalAnswerDays\":10,\"ContinuousAnswerDays\":30",
                $"\"temporaryWD\":{{\"10\":\"{DateTime.Now:o}\"}}", "20");
            // The lottery tap uses up the first message of the run that TopUI hides, so the
            // withdraw refusal hint can show.
            var newcomer = game.Show("tap MainUI/lottery/btnLottery", "tap MainUI/top/btnWD", "tap WithdrawUI/btnWD");
            // 6 of 10 newcomer answers reads as 60.00%.
            Assert.Contains("txtCondition: 新手专享，累计答对10道题即可领取\nWithdrawUI/explain/txtCompletePro: [当前已答对题目数]:6题\nWithdrawUI/explain/txtExplainPro: 进度:60.00%", newcomer);
            Assert.Contains("TopUI/textHint/Text: 请先完成提现条件", newcomer);
            var temporary = game.Show("tap WithdrawUI/tglList/tgl1", "tap WithdrawUI/btnWD");
            Assert.Contains("txtCondition: 【提现条件】：满足余额10元\nWithdrawUI/explain/txtCompletePro: 当前余额:20.00元\nWithdrawUI/explain/txtExplainPro: 进度:100.00%", temporary);
            // The 10元 balance condition is met, yet the payout is refused with a full-quota
            // message.
            Assert.Contains("TopUI/textHint/Text: 很遗憾！ / 今日【10元】提现用户已达到1500/1500名", temporary);
            Assert.Contains("txtCondition: 【提现条件】：连续登陆60天，每天答题100道\nWithdrawUI/explain/txtCompletePro: 已连续登陆天数:30天，今日答题数:0道\nWithdrawUI/explain/txtExplainPro: 进度:95.00%",
                game.Show("tap WithdrawUI/tglList/tgl2"));
            Assert.Contains("txtCondition: 【提现条件】：满足余额50元\nWithdrawUI/explain/txtCompletePro: 当前余额:20.00元\nWithdrawUI/explain/txtExplainPro: 进度:32.00%",
                game.Show("tap WithdrawUI/tglList/tgl3"));
        }
    }
}
