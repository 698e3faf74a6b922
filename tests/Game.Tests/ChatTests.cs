/*
 * Drives the chat hall end to end. Each test starts its own GameServer and game process through
 * InHall, then sends tap, type and wait commands and checks the printed screen text. InHall writes
 * a returning player with a 1.5 balance, and can add saved chat JSON built by Chat, before tapping
 * the chat button. The saved chat data sets where a test starts: with none the hall's guide
 * appears, Chat() skips it, and Chat(guided: "false") leaves it pending in the local group.
 * AutoReplyTests instead runs ChatUI in this process and steps frames with InProcess.Seconds,
 * inside the collection that runs in-process tests one at a time.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class ChatTests
    {
        /// <summary>A player past the first launch, with 1.50元 and the chat's saved data if given, taps the chat button.</summary>
        internal static GameSession InHall(GameServer server, string chat = null)
        {
            // The ints fragment is spliced into the PlayerPrefs ints object, so it keeps its
            // leading comma. A null chat makes Returning skip writing chatDataKey.json, so the
            // game starts with no saved chat.
            var game = new GameSession(server.Port, GameSession.Returning(",\"NewIdiomClick\":1", "1.5", null, ("chatDataKey", chat)));
            // The 2 seconds let loading give way to the main screen before the tap. Run waits for
            // its own sync marker to be echoed, so the tap has been handled by the time it
            // returns.
            game.Run("wait 2", "tap MainUI/top/btnChat");
            return game;
        }

        /// <summary>Saved chat data, past the hall's guide unless told.</summary>
        internal static string Chat(int familyPro = 0, string reds = "", string local = "", string guided = "true") =>
            $"{{\"familyPro\":{familyPro},\"familyRedRecord\":[{reds}],\"localityRecord\":[{local}],\"systemRecord\":[],\"systemRecord2\":[],\"isGuide\":{guided}}}";

        [Fact]
        public void TheHallShowsTheBalanceGuidesToTheLocalGroupAndBackClosesIt()
        {
            using var server = new GameServer();
            using var game = InHall(server);
            // With no saved chat data, the guide overlay sits over the hall, next to the 1.50
            // balance that InHall wrote.
            var hall = game.Show();
            Assert.Contains("ChatRoomUI/txtRmb: 1.50元", hall);
            Assert.Contains("UIGuidePanel/hintObj/txtStr: 欢迎来到红包聊天群，先进群领红包吧！", hall);
            // Back closes the hall and its guide together. Reopening the hall brings the guide
            // hint back, so closing the hall does not finish the guide.
            var main = game.Show("tap ChatRoomUI/scroll/content/left/btnBack");
            Assert.DoesNotContain("== ChatRoomUI", main);
            Assert.DoesNotContain("== UIGuidePanel", main);
            Assert.Contains("先进群领红包", game.Show("tap MainUI/top/btnChat"));
        }

        [Fact]
        public void TheLocalGroupGivesItsRedEnvelopesOnceAnswersKeywordsMasksWordsAndSendsAnEnvelopeEvery35s()
        {
            using var server = new GameServer();
            // With guided false the guide is still unfinished here; after the envelope is claimed,
            // the saved file is expected to hold isGuide true.
            using var game = InHall(server, Chat(guided: "false"));
            Assert.Contains("ChatUI/Content/red0/txtName: 红包福利官", game.Show("tap ChatRoomUI/btnLocal"));
            Assert.Contains("OpenUI/txtName: 红包福利官", game.Show("tap ChatUI/Content/red0/btnRed"));
            var rob = game.Show("tap OpenUI/btnOpen");
            // The grab list is expected to have five entries, exactly one marked as the luckiest.
            Assert.Equal(5, Regex.Matches(rob, "redItem/txtGet").Count);
            Assert.Single(Regex.Matches(rob, "手气最佳"));
            Assert.Contains("redItem/txtName: 王小明", rob);
            // The player's share is read off the screen so the balance check can be exact. For
            // example, a share of 0.35 on the starting 1.5 expects 1.85元, printed to two places.
            var reward = float.Parse(Regex.Match(rob, @"txtRedIcon: ([\d.]+)").Groups[1].Value);
            // Tapping the same envelope again must not reopen OpenUI; only the already-claimed
            // hint appears.
            var taken = game.Show("tap RobRedUI/btnBack", "tap ChatUI/Content/red0/btnRed");
            Assert.Contains($"ChatRoomUI/txtRmb: {1.5 + reward:f2}元", taken);
            Assert.Contains("TopUI/textHint/Text: 红包已领取", taken);
            Assert.DoesNotContain("== OpenUI", taken);
            // The check includes the space after the colon, matching how the saved chat file is
            // written.
            Assert.Contains("\"isGuide\": true", File.ReadAllText(Path.Combine(game.DataFolder, "chatDataKey.json")));
            // The greeting is sent, then an insult is typed but not sent. The input field already
            // shows it masked with two asterisks.
            Assert.Contains("ChatUI/input [input \"你是**\"]", game.Show("type ChatUI/input 你好", "tap ChatUI/btnSend", "type ChatUI/input 你是笨蛋"));
            // The rows are numbered in order: red0 is the envelope, right1 the greeting, left2 the
            // keyword reply, right3 the masked message. The 35-second wait adds exactly one
            // envelope at red4 and no red5.
            var chat = game.Show("tap ChatUI/btnSend", "wait 35");
            Assert.Contains("right1/txtContent: 你好", chat);
            Assert.Contains("left2/txtContent: 你好呀，欢迎来到本地群！", chat);
            Assert.Contains("right3/txtContent: 你是**", chat);
            Assert.Contains("red4/btnRed/txtState: 领取红包", chat);
            Assert.DoesNotContain("red5", chat);
        }

        [Fact]
        public void TheFamilyStoryNamesThePlayerAndWaitsAtARedEnvelopeUntilItIsClaimed()
        {
            using var server = new GameServer();
            using var game = InHall(server, Chat());
            // After 6.1 seconds the story has posted its opening lines with the player's name
            // filled in and reached the envelope at row 2. The next 6-second wait checks that the
            // story stalls there while the envelope is unclaimed.
            var family = game.Show("tap ChatRoomUI/btnFamily", "wait 6.1");
            Assert.Contains("left0/txtContent: 王小明，最近忙不忙？有空回家吃饭。", family);
            Assert.Contains("left1/txtName: 二姨", family);
            Assert.Contains("red2/btnRed/txtState: 领取红包", family);
            Assert.DoesNotContain("left3", game.Show("wait 6"));
            Assert.Contains("OpenUI/txtName: 大伯", game.Show("tap ChatUI/Content/red2/btnRed"));
            // The player must appear exactly once among those who grabbed the envelope.
            Assert.Single(Regex.Matches(game.Show("tap OpenUI/btnOpen"), "redItem/txtName: 王小明"));
            // Once the envelope is claimed, 3.1 seconds is enough for the story to resume with row
            // 3, and the envelope row turns to claimed.
            var after = game.Show("tap RobRedUI/btnBack", "wait 3.1");
            Assert.Contains("red2/btnRed/txtState: 红包已领取", after);
            Assert.Contains("left3/txtContent: 【图片】", after);
        }

        [Fact]
        public void TheSystemGroupListsTheWithdrawalRecords()
        {
            using var server = new GameServer();
            using var game = InHall(server);
            var system = game.Show("tap ChatRoomUI/btnSystem");
            // Exactly four system rows must match a withdrawal-success line; the pattern accepts
            // any name and amount. The system group shows no input box.
            Assert.Equal(4, Regex.Matches(system, @"ChatUI/Content/system\d/txtContent: 恭喜\w+提现\d+元成功").Count);
            Assert.DoesNotContain("ChatUI/input", system);
        }

        [Fact]
        public void BackFromAGroupTheHallShowsItsNewLastMessage()
        {
            using var server = new GameServer();
            using var game = InHall(server, Chat());
            // Before the group is entered, the hall previews the family story's first line,
            // prefixed by its sender.
            Assert.Contains("btnFamily/txtMessage: 大伯:王小明，最近忙不忙？有空回家吃饭。", game.Show());
            // 3.1 seconds in the family group brings one more message, so going back moves the
            // preview to that second line and its sender.
            var hall = game.Show("tap ChatRoomUI/btnFamily", "wait 3.1", "tap ChatUI/btnBack");
            Assert.DoesNotContain("== ChatUI", hall);
            Assert.Contains("btnFamily/txtMessage: 二姨:听说王小明在玩答题领红包，真有意思！", hall);
        }
    }

    [Collection("in-process")]
    public class AutoReplyTests
    {
        [Fact]
        public void TestAutoReplyEchoesThePlayersLastMessageOnTheLeft1_2sLater()
        {
            InProcess.FreshData();
            var ui = UIManager.Instance.ShowPopUp<ChatUI>();
            ui.OnShow(RoomType.Locality);
            ui.gameObject.AddComponent<testAutoReply>().ui = ui;
            // 0.1 s is three frames, enough for the UI to build its opening rows before they are
            // counted.
            InProcess.Seconds(0.1f);
            int rows = ui.Content.childCount;
            ui.AddChatMessage("早上好", ChatUI.enumChatMessageType.MessageRight);
            // 1.1 s after sending, only the player's own row has been added and the echo is not
            // there yet; 0.2 s more, 1.3 s in all, brings it.
            InProcess.Seconds(1.1f);
            Assert.Equal(rows + 1, ui.Content.childCount);
            InProcess.Seconds(0.2f);
            // The player's row sits at index rows, so the echo is the child right after it.
            var echo = ui.Content.GetChild(rows + 1);
            Assert.StartsWith("left", echo.name);
            Assert.Equal("早上好", echo.Find("txtContent").GetComponent<Text>().text);
        }
    }
}
