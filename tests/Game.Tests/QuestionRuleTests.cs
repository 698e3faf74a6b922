/*
 * Rule tests that run the game code inside the test process. Question order, answer counters and
 * draw tiers go straight through GameData, and the idiom board is built from the MainUI prefab and
 * driven by invoking its buttons. Each test starts with InProcess.FreshData, then reaches its
 * state by setting PlayerPrefs keys or properties directly. The board tests advance time with
 * Engine.Frame and InProcess.Seconds between taps, so a shake can be seen mid-animation and then
 * left to settle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Tests in one xUnit collection never run in parallel. That matters here because
    /// GameData.Instance, PlayerPrefs and the GameManager holder are shared by all of them.
    /// </summary>
    [Collection("in-process")]
    public class QuestionRuleTests
    {
        [Fact]
        public void QuestionsComeIdsUpTo50InOrderThenByDistanceFromTheResearchAgeToTheLastThenAtRandom()
        {
            InProcess.FreshData();
            var g = GameData.Instance;
            g.UserAge = 1;
            g.UpdateAnswerConfig();
            // The age is set twice; the distances checked below are measured from the last one, 5.
            g.UserAge = 5;
            g.UpdateAnswerConfig();
            var served = Enumerable.Range(1, 15).Select(n =>
            {
                // Draw n sees HaveAnswer1 = n, so the 15 draws stand for answering questions 1 to
                // 15 one by one.
                PlayerPrefs.SetInt("HaveAnswer1", n);
                return g.GetAnswerConfig();
            }).ToList();
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, served.Take(6).Select(c => c.id));
            // Draws 7 to 14 must come in non-decreasing |age - 5|. For example, ages 5, 4, 6, 3
            // give distances 0, 1, 1, 2. Draw 15 is left out of this check and the uniqueness
            // check below.
            var distances = served.Skip(6).Take(8).Select(c => Math.Abs(c.age - 5)).ToList();
            Assert.Equal(distances.OrderBy(d => d), distances);
            Assert.Equal(14, served.Take(14).Select(c => c.id).Distinct().Count());
        }

        [Fact]
        public void AnswersOfBothKindsCountTowardTheDayOnceAtEachThresholdAndRightAnswersUseUpTheDrawTier()
        {
            InProcess.FreshData();
            var g = GameData.Instance;
            // Writing the key straight to PlayerPrefs sets today's count to 79, so one quiz answer
            // and one idiom answer take it to 81 across one threshold. The first crossing raises
            // TotalAnswerDays but not ContinuousAnswerDays.
            PlayerPrefs.SetInt("DayHaveAnswer", 79);
            g.HaveAnswer1 += 1;
            g.IdiomAnswers += 1;
            Assert.Equal((2, 81, 1, 0), (g.AllHaveAnswer, g.DayHaveAnswer, g.TotalAnswerDays, g.ContinuousAnswerDays));
            // From 99 the next two answers cross a second threshold. That adds to GameAnswer and
            // ContinuousAnswerDays while TotalAnswerDays stays 1.
            PlayerPrefs.SetInt("DayHaveAnswer", 99);
            g.HaveAnswer1 += 1;
            g.IdiomAnswers += 1;
            Assert.Equal((4, 1, 1), (g.GameAnswer.Value, g.TotalAnswerDays, g.ContinuousAnswerDays));
            // With no right answers yet, the tier gives 3 draws left and 3 to win. Each right
            // answer takes one off LuckySurplus, so after four it is 0.
            g.GetDrawConfig();
            Assert.Equal((3, 3), (g.LuckySurplus, g.LuckyWard));
            g.AllRightAnswer += 1;
            g.GetDrawConfig();
            Assert.Equal((2, 3), (g.LuckySurplus, g.LuckyWard));
            for (int i = 0; i < 3; i++) g.AllRightAnswer += 1;
            Assert.Equal(0, g.LuckySurplus);
            // LuckyTimes picks the tier: 1 gives 5 and 5, and 9 with LuckySurplus cleared gives
            // LuckyWard 8.
            g.LuckyTimes = 1;
            g.GetDrawConfig();
            Assert.Equal((5, 5), (g.LuckySurplus, g.LuckyWard));
            g.LuckyTimes = 9;
            g.LuckySurplus = 0;
            g.GetDrawConfig();
            Assert.Equal(8, g.LuckyWard);
        }

        /// <summary>An idiom board of the main view, past its guides.</summary>
        static IdiomUI Board()
        {
            InProcess.FreshData();
            PlayerPrefs.SetInt("NewIdiomClick", 1);
            PlayerPrefs.SetInt("NewIdiomRevocation", 1);
            var holder = new GameObject("GameManager");
            // The holder stays inactive so the added GameManager's Awake doesn't run, and ??=
            // keeps one made by an earlier test.
            holder.SetActive(false);
            GameManager.instance ??= holder.AddComponent<GameManager>();
            // Only the idiom child of the MainUI prefab is instantiated, then activated and given
            // one frame before use.
            var view = Resources.Load<GameObject>("UI/MainUI").transform.Find("idiom").gameObject;
            var ui = UnityEngine.Object.Instantiate(view).GetComponent<IdiomUI>();
            ui.gameObject.SetActive(true);
            Engine.Frame();
            return ui;
        }

        [Fact]
        public void AWrongCharacterShakesOnlyAFullLineAndAFullBoardWithAWrongCellLosesWithoutWinning()
        {
            var ui = Board();
            int won = 0, lost = 0;
            var levels = JsonConvert.DeserializeObject<List<IdimLevel>>(Resources.Load<TextAsset>("IdiomConfig/idiom").text);
            ui.ShowQuastion(levels[0], () => won++, () => lost++);
            void tap(Transform parent, int i) => parent.GetChild(i).GetComponent<Button>().onClick.Invoke();
            // A cell's x is 0 at rest, so x > 0 shortly after a tap means that cell is shaking.
            float x(int cell) => ui.idiomArea.GetChild(cell).localPosition.x;
            // Cells are numbered ten to a row; the column below is 23, 33, 43. This wrong tile
            // shakes cells 12 to 15, the whole line. The 0.5 s wait lets the shake finish before
            // the next tap.
            tap(ui.wordArea, 2);
            InProcess.Seconds(0.05f);
            Assert.All(new[] { 12, 13, 14, 15 }, c => Assert.True(x(c) > 0));
            InProcess.Seconds(0.5f);
            tap(ui.idiomArea, 23);
            tap(ui.wordArea, 1);
            InProcess.Seconds(0.05f);
            // After filling cell 23 the line through it isn't full, so the cell stays still.
            Assert.Equal(0, x(23));
            InProcess.Seconds(0.5f);
            tap(ui.idiomArea, 43);
            tap(ui.wordArea, 0);
            InProcess.Seconds(0.05f);
            // With cell 43 filled too, the column 23-33-43 is full and wrong: it shakes and only
            // the lose callback runs.
            Assert.All(new[] { 23, 33, 43 }, c => Assert.True(x(c) > 0));
            Assert.Equal((0, 1), (won, lost));
        }

        [Fact]
        public void ALineEndsAtItsRowAndALevelShownAgainKeepsItsCells()
        {
            var ui = Board();
            int won = 0, lost = 0;
            // Row 0 ends in 甲乙丙 (cells 7-9); the blank cell 10 starts row 1 and the column 一二三四 (10-40).
            var level = JsonConvert.DeserializeObject<IdimLevel>("{\"itemData\":[{\"index\":7,\"word\":\"甲\"},{\"index\":8,\"word\":\"乙\"},{\"index\":9,\"word\":\"丙\"},"
                + "{\"index\":10,\"word\":\"一\",\"isSloution\":true},{\"index\":20,\"word\":\"二\",\"isSloution\":true},{\"index\":30,\"word\":\"三\"},{\"index\":40,\"word\":\"四\"}]}");
            // Looks through the first two tiles for the one that shows w and clicks it.
            void word(string w) => Enumerable.Range(0, 2).Select(ui.wordArea.GetChild).First(t => t.GetComponentInChildren<Text>().text == w).GetComponent<Button>().onClick.Invoke();
            ui.ShowQuastion(level, () => won++, () => lost++);
            word("二");
            InProcess.Seconds(0.05f);
            // Cell 7 ends row 0's 甲乙丙, so filling the blank at 10 must not shake it as though the
            // two rows were one line.
            Assert.Equal(0, ui.idiomArea.GetChild(7).localPosition.x);
            InProcess.Seconds(0.5f);
            // The same level is shown again before it is answered. Afterwards cell 7 still has its
            // default sprite, and 一 then 二 win exactly once.
            ui.ShowQuastion(level, () => won++, () => lost++);
            word("一");
            Assert.Equal("defult", ui.idiomArea.GetChild(7).GetComponent<Image>().sprite.name);
            word("二");
            Assert.Equal((1, 0), (won, lost));
        }
    }
}
