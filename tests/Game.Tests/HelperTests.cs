/*
 * Exercises small game helpers in this process: number and text tweens, a delayed action, the
 * explain popup's row reuse and the idiom board's first level. The constructor gives every test a
 * fresh data folder with config loaded. Game time moves only when InProcess.Seconds steps frames
 * at 30 a second, so each assertion lands at a known moment. Output is checked halfway through and
 * again past the end.
 */
using System.IO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    [Collection("in-process")]
    public class HelperTests
    {
        public HelperTests() => InProcess.FreshData();

        [Fact]
        public void NumberJumpReportsStartToTargetOverTheDurationAndTextJumpWritesOneDecimal()
        {
            var ints = new List<int>();
            var floats = new List<float>();
            int done = 0, jumped = 0;
            // Each jump lasts 1 second. At 0.5 s the int jump from 3 to 13 must sit strictly
            // inside, between 4 and 12.
            DoTweenExtension.NumberJump(3, 13, 1, ints.Add);
            DoTweenExtension.NumberJump(0f, 1f, 1, floats.Add);
            DoTweenExtension.NumberJump(0, 5, 1, _ => { }, () => done++);
            var text = new GameObject("t").AddComponent<Text>();
            text.TextJump(0, 10, 1, () => jumped++);
            InProcess.Seconds(0.5f);
            Assert.InRange(ints.Last(), 4, 12);
            Assert.InRange(floats.Last(), 0.01f, 0.99f);
            // Halfway through, neither completion callback has run yet.
            Assert.Equal((0, 0), (done, jumped));
            // Mid-jump the text holds a whole number or one with a single decimal.
            Assert.Matches(@"^\d+(\.\d)?$", text.text);
            // Another 0.6 s, 1.1 s in all, passes the end. The ints began at 3, never fell, and
            // ended exactly on 13. The float reached 1, each callback ran once, and the text
            // settles on "10" with no decimal.
            InProcess.Seconds(0.6f);
            Assert.Equal(3, ints.Min());
            Assert.Equal(13, ints.Last());
            Assert.Equal(1f, floats.Last());
            Assert.Equal(1, done);
            Assert.Equal(ints.OrderBy(i => i), ints);
            Assert.Equal(("10", 1), (text.text, jumped));
        }

        [Fact]
        public void DelayTimeRunsTheActionOnceAfterTheDelay()
        {
            int runs = 0;
            UniRxExtension.DelayTime(1, () => runs++);
            // 0.9 s is short of the 1 s delay. The further 2 s then shows the action ran exactly
            // once, not repeatedly.
            InProcess.Seconds(0.9f);
            Assert.Equal(0, runs);
            InProcess.Seconds(2);
            Assert.Equal(1, runs);
        }

        [Fact]
        public void ExplainShowsTheLinesReusingRowsAndCloningRowZeroAndSureCloses()
        {
            var ui = UIManager.Instance.ShowPopUp<ExplainUI>();
            InProcess.Seconds(0.1f);
            string Lines() => string.Join("|", ui.Content.children.Where(c => c.gameObject.activeSelf).Select(c => c.GetComponent<Text>().text));
            ui.EnterPanelUpdate(new List<string> { "a", "b", "c" });
            Assert.Equal("a|b|c", Lines());
            // The shorter list hides the third row instead of removing it. Three children remain,
            // and Lines counts only the active ones.
            ui.EnterPanelUpdate(new List<string> { "d", "e" });
            Assert.Equal("d|e", Lines());
            Assert.Equal(3, ui.Content.childCount);
            ui.btnSure.onClick.Invoke();
            Assert.False(ui.gameObject.activeSelf);
        }

        [Fact]
        public void IdimTestLoadsTheFirstLevelOnAnIdiomBoardWithoutAnError()
        {
            var errors = new StringWriter();
            var stderr = System.Console.Error;
            System.Console.SetError(errors);
            try
            {
                // The host stays inactive while GameManager.instance is assigned by hand.
                var host = new GameObject("GameManager");
                host.SetActive(false);
                GameManager.instance = host.AddComponent<GameManager>();
                // Only the idiom board is cloned from the MainUI prefab. IdimTest is attached
                // before the board is activated.
                var board = Object.Instantiate(Resources.Load<GameObject>("UI/MainUI").transform.Find("idiom").gameObject);
                board.AddComponent<IdimTest>().ui = board.GetComponent<IdiomUI>();
                board.SetActive(true);
                InProcess.Seconds(1.5f);
            }
            finally { System.Console.SetError(stderr); }
            // Errors are captured from stderr; the check looks for stack frames from types whose
            // names start with Idi.
            Assert.DoesNotContain("at Idi", errors.ToString());
        }
    }
}
