/*
 * In-process rule tests for the reward screens. The piggy bank's icon choice and pop-up are driven
 * through PiggyBankData. The bubble motion runs through a BubbleRed component on a scratch
 * RectTransform, stepped frame by frame. The sign-in fallback uses a full GameSession from
 * RewardTests.Play.
 */
using UniRx;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>The rules that the reward screens rest on.</summary>
    [Collection("in-process")]
    public class RewardRuleTests
    {
        [Fact]
        public void PigIconsFollowTheDepositsRangeAndRowNoneOnceFullAndTheBankPopsWhenItFills()
        {
            InProcess.FreshData();
            var bank = PiggyBankData.Instance;
            bank.InitData();
            int pops = 0;
            // Counts only true values, so pops is the number of times the bank asked to pop up.
            bank.PushPopup.Subscribe(p => pops += p ? 1 : 0);
            // Icons by deposit: 50 gives 10, 51 gives 5, 99 gives 1 with no pop, and 100 gives 0
            // and pops once.
            bank.UpdatePiggyBank(50);
            Assert.Equal(10, bank.GetPigIcon());
            bank.UpdatePiggyBank(1);
            Assert.Equal(5, bank.GetPigIcon());
            bank.UpdatePiggyBank(48);
            Assert.Equal((1, 0), (bank.GetPigIcon(), pops));
            bank.UpdatePiggyBank(1);
            Assert.Equal((0, 1), (bank.GetPigIcon(), pops));
            // A withdrawal starts the next row at icon 6 with 0.5 to withdraw. After three
            // withdrawals, InitData gives icon 4, key pig1 and 100 to fill.
            bank.OnWithdrawn();
            Assert.Equal((6, "0.5"), (bank.GetPigIcon(), bank.GetKeys().money));
            bank.OnWithdrawn();
            bank.OnWithdrawn();
            bank.InitData();
            Assert.Equal((4, "pig1", 100), (bank.GetPigIcon(), bank.GetKeys().key, bank.FullDeposit));
        }

        [Fact]
        public void ABubbleEitherMovesToTheEdgesOfItsAreaOrBobsInPlace()
        {
            InProcess.FreshData();
            var area = new GameObject("area", typeof(RectTransform)).GetComponent<RectTransform>();
            // A 600x300 area: the mover must stay within 250 and 100 of the centre, 50 inside each
            // edge.
            area.sizeDelta = new Vector2(600, 300);
            area.localPosition = new Vector3(360, 640, 0);
            Transform Bubble(bool moves)
            {
                var go = new GameObject("bubble", typeof(RectTransform));
                go.transform.SetParent(area, false);
                var b = go.AddComponent<BubbleRed>();
                (b.areaTarget, b.speed, b.isMoveing) = (area, 100, moves);
                return go.transform;
            }
            var mover = Bubble(true);
            var bobber = Bubble(false);
            float edge = 0, top = 0;
            for (int i = 0; i < 300; i++)
            {
                Engine.Frame();
                var p = mover.localPosition;
                Assert.InRange(p.x, -250.01f, 250.01f);
                Assert.InRange(p.y, -100.01f, 100.01f);
                // Tracks the largest share of the allowed range reached on either axis; above 0.99
                // means the mover touched an edge.
                edge = System.Math.Max(edge, System.Math.Max(System.Math.Abs(p.x) / 250, System.Math.Abs(p.y) / 100));
                Assert.Equal(0, bobber.localPosition.x);
                // The bobber must stay at x 0 and move only up to 30, reaching above 25 within the
                // 300 frames.
                Assert.InRange(bobber.localPosition.y, 0, 30.01f);
                top = System.Math.Max(top, bobber.localPosition.y);
            }
            Assert.True(edge > 0.99f && top > 25, $"edge {edge}, top {top}");
        }

        [Fact]
        public void AfterFourteenSignInsAnUnsignedDayFallsBackToTheEighth()
        {
            using var server = new GameServer();
            // Fourteen sign-ins, the last one yesterday: only day1 is masked, and the day's
            // sign-in pays 0.10.
            using var game = RewardTests.Play(server, ",\"SiginTimes\":14", RewardTests.Yesterday);
            var sign = GameSession.Panel(game.Show(), "SiginUI");
            Assert.Contains("day1/imgMask: 已签到", sign);
            Assert.DoesNotContain("day2/imgMask", sign);
            Assert.Contains("AcquisitionRedUI/txtAdd: +0.10元", game.Show("tap SiginUI/btnSigin", "wait 1"));
        }
    }
}
