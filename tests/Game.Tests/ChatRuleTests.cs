/*
 * Chat behaviour is checked in two ways. The first test starts the game against a GameServer with
 * two saved red-envelope records, sends it scripted taps and waits through Show, and checks the
 * returned text dump of the UI. The second class resets saved data with InProcess.FreshData and
 * calls ChatRoomData and FilterHelp directly. That class sits in the named xUnit collection
 * "in-process", so its tests never run in parallel with other tests in that collection.
 */
using System.Linq;
using BayatGames.SaveGamePro;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class ChatRuleTests
    {
        [Fact]
        public void SavedClaimsStayClaimedAndTheFamilyStoryStartsOverWithItsEnvelopesAtItsEnd()
        {
            // Doubled braces are literal braces for string.Format. {0} takes the sender's name,
            // and {1} takes the isGet flag, written unquoted so that it reads as a JSON boolean.
            const string red = "{{\"name\":\"{0}\",\"head\":\"本地群头像 (1)\",\"type\":3,\"content\":\"\",\"isGet\":{1}}}";
            using var server = new GameServer();
            // The first record is saved as already claimed and the second as unclaimed.
            using var game = ChatTests.InHall(server, ChatTests.Chat(6, "2,5", string.Format(red, "张伟", "true") + "," + string.Format(red, "李强", "false")));
            var hall = game.Show();
            Assert.Contains("btnLocal/txtMessage: 有人@你李强:【红包】", hall);
            Assert.Contains("btnFamily/txtMessage: 二姨:【任务主线卡】", hall);
            var local = game.Show("tap ChatRoomUI/btnLocal", "tap ChatUI/Content/red0/btnRed");
            Assert.Contains("red0/btnRed/txtState: 红包已领取", local);
            Assert.Contains("red1/btnRed/txtState: 领取红包", local);
            // Tapping an envelope that was saved as claimed must open no dialog.
            Assert.DoesNotContain("== OpenUI", local);
            var family = game.Show("tap ChatUI/btnBack", "tap ChatRoomUI/btnFamily", "wait 3.1");
            Assert.Contains("red5/btnRed/txtState: 红包已领取", family);
            Assert.Contains("left7/txtContent: 王小明真厉害，我也来试试。", family);
            Assert.Contains("left8/txtContent: 王小明，最近忙不忙？有空回家吃饭。", family);
            // Six more seconds of game time bring in an envelope at red10 that is still unclaimed.
            Assert.Contains("red10/btnRed/txtState: 领取红包", game.Show("wait 6"));
        }
    }

    [Collection("in-process")]
    public class ChatInProcessRuleTests
    {
        [Fact]
        public void TheFirstConfiguredKeywordAnswersAndEveryMessageIsKept()
        {
            InProcess.FreshData();
            var chat = new ChatRoomData();
            Assert.Equal("你好呀，欢迎来到本地群！", chat.OnSendMess("发红包了，你好").content);
            // This keyword has several possible replies, so only membership in the list is
            // checked.
            Assert.Contains(chat.OnSendMess("你在哪？").content, "我在北京/我在上海/刚下班，在路上/在家呢/在公司上班".Split('/'));
            Assert.Null(chat.OnSendMess("嗯"));
            var saved = SaveGame.Load<ChatRoomData.ChatData>(chat.chatDataKey).localityRecord;
            // The player's lines sit at even indexes, so these filters pick the three sent
            // messages, including the one that got no reply.
            Assert.Equal(new[] { "XXX", "XXX", "XXX" }, saved.Where((r, i) => i % 2 == 0).Select(r => r.name));
            Assert.Equal(new[] { "发红包了，你好", "你在哪？", "嗯" }, saved.Where((r, i) => i % 2 == 0).Select(r => r.content));
        }

        [Fact]
        public void SensitiveWordsAreMaskedOneStarAChar()
        {
            InProcess.FreshData();
            var filter = new GameObject("input").AddComponent<FilterHelp>();
            InProcess.Seconds(0.1f);
            // Each blocked word turns into one star per character, so the two-character word gives
            // "**" and the three-character word gives "***".
            Assert.Equal("**你这个***，**！", filter.CheckStr("笨蛋你这个神经病，笨蛋！"));
            Assert.Equal("你好", filter.CheckStr("你好"));
        }
    }
}
