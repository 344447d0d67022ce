using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Game room, part 1, played with examples/room.txt.</summary>
public class GameRoomTests
{
    static ServerStandIn EnterRoom()
    {
        ServerStandIn server = ServerStandIn.Example("room.txt");
        Room.Enter(server);
        // player1's offline icon being active shows the seat data has been applied; reading seat
        // texts any earlier could find them still empty.
        Game.Until(() => Room.Active("player1/offlineIcon"), "the seats");
        return server;
    }

    static void Ready()
    {
        Game.Click("readyBtn");
        // The piao popup appearing confirms the ready click went through before a piao button is
        // clicked.
        Game.Until(() => Room.Active("PopupPlayerPiaoPanel(Clone)"), "the piao choice");
    }

    [Fact]
    public void TheRoomShowsItsRulesRoundsAndSeatsWithTheSameIpHint()
    {
        using (ServerStandIn server = EnterRoom())
        {
            Assert.Equal("大众玩法,8局,8番封顶,加漂,杠开小胡,对亮不对翻,黄庄赔小", Room.Text("roomInfoDesc"));
            // Before any deal the count reads 0 of 8 rounds; the deal test below sees 1/8.
            Assert.Equal("局数：0/8", Room.Text("gameCountDesc"));
            Assert.Equal("小明", Room.Text("player1/nick"));
            Assert.Equal("ID:1002", Room.Text("player1/id"));
            Assert.Equal("1000", Room.Text("player1/point"));
            Assert.Equal("", Room.Text("player2/nick"));
            Assert.Equal("本房间有相同IP的玩家在进行游戏", Room.Text("hintTF/PopupTextHintPanel(Clone)/desc"));
        }
    }

    [Fact]
    public void InvitingSharesTheRoomOnWeChat()
    {
        using (ServerStandIn server = EnterRoom())
        {
            List<string> logs = new List<string>();
            Application.logMessageReceived += (text, stack, type) => logs.Add(text);
            Game.Click("invitationBtn");
            Game.Until(() => logs.Any(l => l.StartsWith("ShareSDK share to WeChat") && l.Contains("123456")), "the share");
        }
    }

    [Fact]
    public void TheRoomsSettingsAndHelpButtonsOpenTheirPanelsAsInTheLobby()
    {
        using (ServerStandIn server = EnterRoom())
        {
            Game.Click("GameRoomPanel(Clone)/settingsBtn");
            Assert.True(Game.Shows("PopupSettingsPanel(Clone)"));
            Game.Until(() => GameManager.Instance.HelpDesc != null, "help.txt");
            Game.Click("GameRoomPanel(Clone)/helpBtn");
            Game.Until(() => Game.Shows("卡五星：三人麻将"), "help.txt's text");
        }
    }

    [Fact]
    public void ReadyIsSentAndMarksTheSeatsThatAreReady()
    {
        using (ServerStandIn server = EnterRoom())
        {
            Game.Click("readyBtn");
            Game.Until(() => Room.Active("player2/readyIcon"), "小红 ready");
            // The ready message is opcode 10 with the one-byte body 01; seat 0's own ready icon
            // and the hidden ready and invite buttons follow from it.
            Assert.Equal("01", Room.Next(server, 10, 0));
            Assert.True(Room.Active("player0/readyIcon"));
            Assert.False(Room.Active("readyBtn"));
            Assert.False(Room.Active("invitationBtn"));
        }
    }

    [Fact]
    public void ThePiaoChoiceIsSentAndEachSeatShowsItsPiao()
    {
        using (ServerStandIn server = EnterRoom())
        {
            Ready();
            Game.Click("piao2");
            Game.Until(() => Game.Shows("等待玩家[小明]选择漂分"), "the piao hint");
            // Clicking piao2 sends the one-byte body 02 on opcode 263, and seat 0 shows 漂二, while
            // seat 1 has not chosen yet and shows no piao.
            Assert.Equal("02", Room.Next(server, 263, 0));
            Assert.Equal("漂二", Room.Text("player0/piao"));
            Assert.Equal("漂一", Room.Text("player2/piao"));
            Assert.False(Room.Active("player1/piao"));
            Assert.False(Room.Active("PopupPlayerPiaoPanel(Clone)"));
        }
    }

    [Fact]
    public void TheDealShowsTheOwnHandFaceUpAndOthersFaceDownThenWaitsForTheStartReady()
    {
        using (ServerStandIn server = EnterRoom())
        {
            Ready();
            Game.Click("piao1");
            Game.Until(() => Game.Shows("等待玩家[小红]准备完毕开局"), "the start-ready hint");
            int[] hand = { 1, 2, 3, 11, 12, 13, 14, 21, 22, 23, 31, 31, 41 };
            // Room.Hand reads GameRoom's private seat list, so this checks the dealt values as the
            // room stores them, apart from what is drawn.
            Assert.Equal(hand, Room.Hand(0));
            Assert.Equal(hand.Select(v => "front_" + MahjongDB.Instance.Get(v).ResourceName), Room.Sprites("mahjong0/mahjongZone"));
            // The other two seats each hold 13 face-down tiles, their sprite named by the side of
            // the table.
            Assert.Equal(Enumerable.Repeat("left_back", 13), Room.Sprites("mahjong1/mahjongZone"));
            Assert.Equal(Enumerable.Repeat("right_back", 13), Room.Sprites("mahjong2/mahjongZone"));
            Assert.True(Room.Active("player1/bankerIcon"));
            Assert.Equal("局数：1/8", Room.Text("gameCountDesc"));
            // 000003e9 is 1001, Tester's id, as a big-endian int, followed by the byte 01.
            Assert.Equal("000003e901", Room.Next(server, 16, 0));
            // The start-ready hint closing means every seat has started.
            Game.Until(() => !Room.Active("hintTF/PopupTextHintPanel(Clone)"), "every seat started");
        }
    }

    [Fact]
    public void AQuickChatPhraseIsSentAndShownInTheSendersBubbleWithItsVoice()
    {
        using (ServerStandIn server = EnterRoom())
        {
            Game.Click("chatBtn");
            Game.Click("panel/item(Clone)#1");
            Game.Until(() => Room.Active("player0/chatPos/GamePlayerChatPanel(Clone)"), "the own bubble");
            // Picking item #1 sends the one-byte body 01 on opcode 261 and closes the quick-chat
            // panel.
            Assert.Equal("01", Room.Next(server, 261, 0));
            Assert.False(Room.Active("GameQuickChatPanel(Clone)"));
            Assert.Equal("快点啊，等到花都谢了!", Room.Text("player0/chatPos/GamePlayerChatPanel(Clone)/chatText"));
            Game.Until(() => Room.Active("player1/chatPos/GamePlayerChatPanel(Clone)"), "小明's bubble");
            Assert.Equal("不要走，决战到天亮!", Room.Text("player1/chatPos/GamePlayerChatPanel(Clone)/chatText"));
            // The voice is looked up by clip name across every pooled sound source rather than in
            // one given source.
            Assert.Contains(AudioManager.Instance.soundArray, a => a.GetComponent<AudioSource>().clip.name == "chat_2");
        }
    }

    [Fact]
    public void ABreakUpVoteIsAskedAndEachAnswerShown()
    {
        using (ServerStandIn server = EnterRoom())
        {
            Game.Click("breakBtn");
            Game.Click("okBtn");
            Game.Until(() => Game.Shows("玩家[<color=red>小明</color>]发起解散房间，你是否同意解散房间？"), "小明's request");
            // The break request on opcode 17 carries Tester's id 1001 (000003e9).
            Assert.Equal("000003e9", Room.Next(server, 17, 0));
            Assert.Equal("我拒绝解散房间!", Room.Text("player1/chatPos/GamePlayerChatPanel(Clone)/chatText"));
            Game.Click("okBtn");
            Game.Until(() => Room.Active("player0/chatPos/GamePlayerChatPanel(Clone)"), "the own answer");
            // The answer on opcode 18 is the id 1001 followed by 01 for the ok click.
            Assert.Equal("000003e901", Room.Next(server, 18, 0));
        }
    }

    [Fact]
    public void PausingTheAppSendsPresenceAndOthersPresenceShowsOnTheirSeat()
    {
        using (ServerStandIn server = EnterRoom())
        {
            Host.Pause(true);
            Host.Pause(false);
            // Pausing then resuming sends presence twice on opcode 19; waiting until both bodies
            // are there lets the next line check their order, 00 for the pause then 01 for the
            // resume.
            Game.Until(() => !Room.Active("player1/offlineIcon") && server.Received(19).Count == 2, "小明 back online");
            Assert.Equal(new[] { "00", "01" }, server.Received(19));
        }
    }
}
