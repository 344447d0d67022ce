/*
 * Exercises in-room play against a server that is driven by typed commands. Each test enters a
 * room and has the server send turns (256), player actions (259), claim offers (257) and rob-gang
 * offers (260). It then checks the client's tiles, popups and the 258 or 260 messages the client
 * sends back, compared as hex strings. Deal and Choose are the shared steps. Deal starts a room
 * from a hand list and waits for all 13 tiles. Choose waits for an exact set of offered buttons,
 * clicks one and returns the next message of that opcode.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Game room, part 2: turns, discards, claims, gangs, robbing a gang and liang.</summary>
public class PlayTests
{
    /// <summary>
    /// Builds a server whose script deals the given comma-separated tile values, enters the room
    /// and returns only once the hand zone holds 13 tiles, so the typed messages that follow act on
    /// a dealt hand.
    /// </summary>
    static ServerStandIn Deal(string hand)
    {
        ServerStandIn server = new ServerStandIn(Room.Script(hand));
        Room.Enter(server);
        Game.Until(() => Room.Sprites("mahjong0/mahjongZone").Count == 13, "the deal");
        return server;
    }

    /// <summary>Waits for the popup to offer these buttons, clicks one and returns what the client sent with this opcode.</summary>
    static string Choose(ServerStandIn server, string offered, string button, int opcode = 258)
    {
        // The count is taken before the click, so Room.Next returns the message this click causes
        // rather than an earlier one with the same opcode.
        int seen = server.Received(opcode).Count;
        // offered is compared as the whole button list, so an extra or a missing button keeps the
        // wait going.
        Game.Until(() => Room.Offered() == offered, "the offer " + offered);
        Game.Click("zone/" + button);
        return Room.Next(server, opcode, seen);
    }

    [Fact]
    public void ATurnShowsTheDrawnTileAndTheClockAndATileClickedTwiceIsDiscarded()
    {
        using (ServerStandIn server = ServerStandIn.Example("play.txt"))
        {
            Room.Enter(server);
            Game.Click("readyBtn");
            // The own turn has started once seat 0's clock pointer shows and the drawn zone holds
            // one tile.
            Game.Until(() => Room.Active("timerController/pointer0") && Room.Sprites("mahjong0/getZone").Count == 1, "the own turn");
            Assert.Equal(new[] { "front_zi_nan" }, Room.Sprites("mahjong0/getZone"));
            Assert.Equal(2, Room.Sprites("timerController/spriteNumberController").Count);
            string tile = "mahjong0/mahjongZone/MahjongItem(Clone)#12";
            Game.Click(tile);
            // A first click only raises the tile (its child moves to y 30) and sends nothing, as
            // the next assertion checks.
            Game.Until(() => UIConsole.Find(tile, g => true, out string e).transform.GetChild(0).localPosition.y == 30, "the raised tile");
            Assert.Empty(server.Received(258));
            // The same tile clicked again is discarded. The script then plays the next seat's
            // discard, which is awaited before the client's 258 message is read.
            Game.Click(tile);
            Game.Until(() => Room.Sprites("desk1").Count == 1, "小明's discard");
            Assert.Equal("0000006501000129", Room.Next(server, 258, 0));
            Assert.Equal(new[] { "down_zi_dong" }, Room.Sprites("desk0"));
            Assert.Equal(new[] { "left_down_tong_5" }, Room.Sprites("desk1"));
            Assert.True(Room.Active("timerController/pointer1"));
            // Room.Hand(0) lists seat 0's tile values in ascending order; after the discard the
            // hand holds 13 tiles again.
            Assert.Equal(new[] { 2, 3, 9, 9, 9, 9, 15, 15, 21, 21, 21, 27, 43 }, Room.Hand(0));
        }
    }

    [Fact]
    public void AnotherPlayersDiscardIsOfferedForWhatTheHandAllowsAndEachButtonSendsItsType()
    {
        using (ServerStandIn server = Deal("1,1,5,5,5,11,11,22,22,33,33,41,41"))
        {
            // Another seat's turn, its discard and offer 1 set up the first claim. Every typed
            // line is a message id followed by its typed fields.
            server.Type("send 256 int:0 int:1002 short:20");
            server.Type("send 259 int:1002 byte:1 bytes:5");
            server.Type("send 257 int:1 bool:true short:20");
            // The hand holds three 5s, so the discarded 5 allows both peng and gang. With the 5
            // the hand also makes seven pairs (1, 5, 5, 11, 22, 33, 41), so hu is offered as well.
            Assert.Equal("0000000106000105", Choose(server, "pass peng gang hu", "hu"));
            // A discard offered for hu once is not offered for hu again until the next draw.
            server.Type("send 257 int:2 bool:true short:20");
            Assert.Equal("0000000204000105", Choose(server, "pass peng gang", "gang"));
            server.Type("send 257 int:3 bool:true short:20");
            Assert.Equal("0000000303000105", Choose(server, "pass peng gang", "peng"));
            server.Type("send 257 int:4 bool:true short:20");
            Assert.Equal("0000000400", Choose(server, "pass peng gang", "pass"));
            // The server then reports the own player's gang of the 5. The four 5s move to the put4
            // zone, the discard leaves the other seat's desk, and the action effect plays.
            server.Type("send 259 int:1001 byte:4 bytes:5");
            Game.Until(() => Room.Sprites("mahjong0/put/put4Zone").Count == 4, "the ming gang");
            Assert.All(Room.Sprites("mahjong0/put/put4Zone"), s => Assert.Equal("down_wan_5", s));
            Assert.Empty(Room.Sprites("desk1"));
            Assert.True(Room.Active("LanguageVFX(Clone)"));
            // The three 5s have left the hand, which keeps its five pairs.
            Assert.Equal(new[] { 1, 1, 11, 11, 22, 22, 33, 33, 41, 41 }, Room.Hand(0));
            server.Type("send 256 int:0 int:1003 short:20");
            server.Type("send 259 int:1003 byte:1 bytes:29");
            // A discarded 29 matches nothing in the remaining hand, so offer 5 is answered without
            // a click, as the fifth 258 message.
            server.Type("send 257 int:5 bool:true short:20");
            Assert.Equal("0000000500", Room.Next(server, 258, 4));
            Assert.Equal("", Room.Offered());
            server.Type("send 259 int:1003 byte:5 bytes:0");
            Game.Until(() => Room.Sprites("mahjong2/put/put4Zone").Count == 4, "小红's an gang, four tiles face down");
        }
    }

    [Fact]
    public void TheClockShowsOnTheNextRoundsFirstTurn()
    {
        using (ServerStandIn server = Deal("1,2,3,4,5,6,7,8,9,11,12,13,14"))
        {
            // Seat 1's turn starts its clock, which shows two digit sprites.
            server.Type("send 256 int:0 int:1002 short:20");
            Game.Until(() => Room.Active("timerController/pointer1"), "小明's turn");
            Assert.Equal(2, Room.Sprites("timerController/spriteNumberController").Count);
            // The next round's deal hides the clock; its first turn, within the same second, shows it again.
            server.Type("send 11 int:2 int:1001 bytes: bytes:1,2,3,4,5,6,7,8,9,11,12,13,14");
            Game.Until(() => !Room.Active("timerController/pointer1"), "the next round's deal");
            server.Type("send 256 int:0 int:1003 short:20");
            Game.Until(() => Room.Active("timerController/pointer2"), "小红's turn");
            Assert.Equal(2, Room.Sprites("timerController/spriteNumberController").Count);
        }
    }

    [Fact]
    public void TheOwnDrawOffersGangsAndHuAndSeveralGangsAreChosenAmong()
    {
        using (ServerStandIn server = Deal("7,8,9,9,9,9,15,15,27,27,33,33,41"))
        {
            // These actions give seat 0 a meld and a drawn tile before turn 7. That turn can then
            // offer both the gang on the four 9s in hand and a gang that adds the drawn tile to
            // the meld.
            server.Type("send 259 int:1001 byte:3 bytes:15");
            server.Type("send 259 int:1001 byte:1 bytes:41");
            server.Type("send 259 int:1001 byte:99 bytes:15");
            server.Type("send 256 int:7 int:1001 short:20");
            // Reading the offer number from the game dictionary ties this popup to turn 7.
            Game.Until(() => Room.Offered() == "gang liang" && 7.Equals(MahjongHelper.Instance.GetGameDict(MahjongHelper.ASK_RAND_ID)), "the ba-gang and an-gang offer on turn 7");
            Game.Click("zone/gang");
            Game.Until(() => Game.Shows("请选择你要杠的牌"), "the gang choice");
            // During the gang choice only tiles that can gang are clickable: the four 9s in the
            // hand and the drawn tile.
            Assert.Equal(new[] { "front_wan_9", "front_wan_9", "front_wan_9", "front_wan_9" }, Room.Clickable("mahjong0/mahjongZone"));
            Assert.Equal(new[] { "front_tong_5" }, Room.Clickable("mahjong0/getZone"));
            Game.Click("mahjong0/getZone/MahjongItem(Clone)");
            Game.Click("okBtn");
            // No 258 message was sent before, so Room.Next with none seen returns the gang choice
            // sent for the drawn tile.
            Assert.Equal("000000070400010f", Room.Next(server, 258, 0));
            server.Type("send 259 int:1001 byte:4 bytes:15");
            Game.Until(() => Room.Sprites("mahjong0/put/put3Zone").Count == 4, "the ba-gang");
            server.Type("send 259 int:1001 byte:99 bytes:33");
            server.Type("send 256 int:8 int:1001 short:20");
            // Waiting on offer number 8 first makes sure the popup read by Choose belongs to turn
            // 8.
            Game.Until(() => 8.Equals(MahjongHelper.Instance.GetGameDict(MahjongHelper.ASK_RAND_ID)), "turn 8");
            Assert.Equal("0000000806000121", Choose(server, "gang hu liang", "hu"));
        }
    }

    [Fact]
    public void ABaGangTileThatCompletesTheHandIsOfferedForRobbing()
    {
        using (ServerStandIn server = Deal("1,2,3,4,5,6,7,8,9,11,12,13,14"))
        {
            server.Type("send 256 int:0 int:1002 short:20");
            server.Type("send 259 int:1002 byte:99 bytes:0");
            // The hand 1 to 9 plus 11, 12, 13, 14 completes on 11 (pair 11-11, then 12-13-14) or
            // on 14 (11-12-13, then pair 14-14). A ba-gang of 14 or 11 is therefore offered for
            // robbing, and one of 16 is not.
            server.Type("send 260 int:1 int:1002 byte:14 short:20");
            Assert.Equal("0000000101", Choose(server, "pass hu", "hu", 260));
            server.Type("send 260 int:2 int:1002 byte:16 short:20");
            // 16 completes nothing, so the client answers this offer by itself; Room.Next with one
            // message seen reads the one after the first.
            Assert.Equal("0000000200", Room.Next(server, 260, 1));
            server.Type("send 260 int:3 int:1002 byte:11 short:20");
            Assert.Equal("0000000300", Choose(server, "pass hu", "pass", 260));
            server.Type("send 259 int:1001 byte:6 bytes:14");
            // After the robbing hu, the robbed tile shows in seat 0's drawn zone.
            Game.Until(() => Room.Sprites("mahjong0/getZone").Count == 1, "the robbing hu");
            Assert.Empty(Room.Sprites("mahjong1/getZone")); // 小明's drawn tile
        }
    }

    [Fact]
    public void LiangMarksKouTilesThenDiscardsATingTileAndLaysTheHandDown()
    {
        using (ServerStandIn server = ServerStandIn.Example("liang.txt"))
        {
            Room.Enter(server);
            Game.Click("readyBtn");
            Game.Until(() => Room.Offered() == "liang" && 201.Equals(MahjongHelper.Instance.GetGameDict(MahjongHelper.ASK_RAND_ID)), "the liang offer on turn 201");
            Game.Click("zone/liang");
            Game.Until(() => Game.Shows("请选择你要叩的牌"), "the kou choice");
            Assert.Equal(new[] { "front_wan_2", "front_wan_2", "front_wan_2", "front_wan_7", "front_wan_7", "front_wan_7" }, Room.Clickable("mahjong0/mahjongZone"));
            // Clicking one 2 marks the triplet for kou; from then on only the 2s stay clickable.
            Game.Click("mahjong0/mahjongZone/MahjongItem(Clone)#0");
            // With the 2s kou'd, the 7s may not be: the rest would have no ting left.
            Assert.Equal(new[] { "front_wan_2", "front_wan_2", "front_wan_2" }, Room.Clickable("mahjong0/mahjongZone"));
            Game.Click("okBtn");
            Game.Until(() => Game.Shows("请选择胡口"), "the ting choice");
            // Only the 9 (value 19) can be discarded for a ting, the single ting tile the rule
            // test also finds for this hand.
            Assert.Equal(new[] { "front_tong_9" }, Room.Clickable("mahjong0/mahjongZone"));
            // The first click on the ting tile shows the tiles it would win on in the hu hint; the
            // second click discards it.
            Game.Click("mahjong0/mahjongZone/MahjongItem(Clone)#12");
            Assert.Equal(new[] { "down_wan_2", "down_wan_5" }, Room.Sprites("playerHuHint0/GameHuHintPanel(Clone)"));
            Game.Click("mahjong0/mahjongZone/MahjongItem(Clone)#12");
            // The liang choice, with its kou and its discard, goes out as the first 258 message.
            Assert.Equal("000000c90713000a0304060707070d0e0f0800020205", Room.Next(server, 258, 0));
            Game.Until(() => Room.Active("endLanguage2"), "小红's liang");
            // Once the hand is laid down, every tile in it shows with a face-up down_ sprite.
            Assert.All(Room.Sprites("mahjong0/mahjongZone"), s => Assert.StartsWith("down_", s));
            Assert.Equal(new[] { "right_down_suo_2", "right_down_suo_3", "right_down_suo_6", "right_down_suo_6" }, Room.Sprites("mahjong2/mahjongZone").Take(4));
            Assert.Equal(new[] { "down_suo_1", "down_suo_4" }, Room.Sprites("playerHuHint2/GameHuHintPanel(Clone)"));
            // The third 258 message is the reply to the turn that follows the other seat's liang.
            Assert.Equal("000000cb01000109", Room.Next(server, 258, 2));
        }
    }

    [Fact]
    public void AHuAtTheRoundEndPlaysTheHuVoice()
    {
        using (ServerStandIn server = Deal("1,2,3,4,5,6,7,8,9,11,12,13,14"))
        {
            // Message 12 ends the round with seat 1's hu. The client must then show the hu effect
            // at seat 1 and play a hu voice.
            server.Type("send 12 int:0 int:1 int:2 byte:0 short:1 int:1002 int:8 bool:false byte:2 byte:25 bytes:21,22,23,24,26,27,28,29,33,33,33 int:1 int:1 int:8 int:1 int:0 int:0 int:0 int:0 short:0");
            Game.Until(() => Room.Active("endLanguage1"), "小明's hu");
            Assert.Equal(new[] { "game_room_hu_vfx" }, Room.Sprites("endLanguage1"));
            // The last entry in the sound array is checked against the hu clips hu0 to hu2.
            Assert.Matches("^hu[0-2]$", AudioManager.Instance.soundArray.Last().GetComponent<AudioSource>().clip.name);
        }
    }
}
