/*
 * Follows a room through its round settlements to the final result and beyond. Settle enters a
 * scripted room, readies, takes the offered self-drawn hu and waits for round 7's settlement.
 * Final instead types round 8's end, the final result and the mark id at once, then closes the
 * settlement to reach the final result. The tests read rows of texts and sprites from both panels
 * and send a rating (opcode 264). They also catch the share calls in the log, leave to the lobby,
 * and handle an owner change and a refused restart.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Game room, part 3: the round's settlement, the final result, rating, sharing, the lobby, owner change.</summary>
public class SettlementTests
{
    /// <summary>
    /// Plays the scripted round up to its settlement, which counts as shown once both the ready
    /// button and the settlement panel are active.
    /// </summary>
    static ServerStandIn Settle()
    {
        ServerStandIn server = ServerStandIn.Example("settle.txt");
        Room.Enter(server);
        Game.Click("readyBtn");
        Game.Until(() => Room.Offered().Contains("hu"), "the zimo offer");
        Game.Click("zone/hu");
        Game.Until(() => Room.Active("readyBtn") && Room.Active("GameSettleAccountsPanel(Clone)"), "round 7's settlement");
        return server;
    }

    /// <summary>The last round (8 of 8) ends at once: Tester's zimo, the result (小明 owns the room) and the mark id; the settlement is closed.</summary>
    static ServerStandIn Final()
    {
        ServerStandIn server = new ServerStandIn(Room.Script("1,2,3,4,5,6,7,8,9,11,12,13,14"));
        Room.Enter(server);
        // Message 12 ends round 8 and message 20 carries the final result for each player. Message
        // 15 carries the mark id that a rating sends back.
        server.Type("send 12 int:0 int:8 int:2 byte:0 short:1 int:1001 int:24 bool:false byte:3 byte:14 bytes:1,2,3,4,5,6,7,8,9,11,12,13,14 int:2 int:2 int:24 int:2 int:0 int:0 int:0 int:0 short:0");
        server.Type("send 20 int:1002 byte:1 int:8 int:8 short:3 int:1001 int:24 byte:1 byte:0 byte:0 byte:0 byte:0 int:1002 int:12 byte:0 byte:1 byte:0 byte:0 byte:0 int:1003 int:-36 byte:0 byte:0 byte:1 byte:0 byte:0");
        server.Type("send 15 int:2 int:123456 str:mark-0001");
        // The out button appears on the last round's settlement, so it marks that settlement as
        // shown.
        Game.Until(() => Room.Active("outBtn"), "the settlement of the last round");
        Game.Click("GameSettleAccountsPanel(Clone)/closeBtn");
        Game.Until(() => Room.Active("GameEndResultPanel(Clone)"), "the final result");
        return server;
    }

    [Fact]
    public void ARoundEndRevealsTheHandsAndShowsARowPerPlayerThenTheSeatPoints()
    {
        using (ServerStandIn server = Settle())
        {
            // Each row joins its name, pattern, fan, horse and total texts with spaces.
            Assert.Equal("Tester 屁胡x2 番：2 马：0 总分+24", Row(0));
            Assert.Equal("小明  番：0 马：0 总分-12", Row(1));
            Assert.Equal(new[] { "game_room_zimo_vfx" }, Room.Sprites("item(Clone)/huTupeIcon#0"));
            Assert.Equal(14, Room.Sprites("item(Clone)/handZone#0").Count);
            // The other players' hands are revealed as face-up down_ sprites.
            Assert.Equal("down_suo_1", Room.Sprites("item(Clone)/handZone#1")[0]);
            Assert.Equal(new[] { "settle_win" }, Room.Sprites("resultImage"));
            Assert.Equal(new[] { "game_room_zimo_vfx" }, Room.Sprites("endLanguage0"));
            Assert.Contains(AudioManager.Instance.soundArray, a => a.GetComponent<AudioSource>().clip.name.StartsWith("zimo"));
            Assert.All(Room.Sprites("mahjong1/mahjongZone"), s => Assert.StartsWith("left_down_", s));
            // Seat points stay at 1000 while the settlement is open and change only after it is
            // closed: 1000 + 24 = 1024 and 1000 - 12 = 988.
            Assert.Equal("1000", Room.Text("player0/point"));
            Game.Click("GameSettleAccountsPanel(Clone)/closeBtn");
            Game.Until(() => Room.Text("player0/point") == "1024", "the seat points");
            Assert.Equal("988", Room.Text("player1/point"));
            Assert.True(Room.Active("readyBtn"));
        }
    }

    /// <summary>
    /// Joins the five texts of the nth settlement row in the order the assertions spell them.
    /// </summary>
    static string Row(int n)
    {
        return string.Join(" ", new[] { "nameText", "descText", "fanPoint", "otherPoint", "allPoint" }.Select(t => Room.Text("item(Clone)/" + t + "#" + n)));
    }

    [Fact]
    public void TheLastRoundsSettlementIsFollowedByTheFinalResultWithItsCountsMarksAndOwner()
    {
        using (ServerStandIn server = Settle())
        {
            Game.Click("GameSettleAccountsPanel(Clone)/closeBtn");
            Game.Click("readyBtn");
            Game.Until(() => Room.Active("GameRoomLuckyMahjongPanel(Clone)"), "the lucky tile");
            // Readying for round 8 shrinks the open settlement panel to zero scale while the
            // lucky-tile panel shows.
            Assert.Equal(Vector3.zero, UIConsole.Find("GameSettleAccountsPanel(Clone)", g => true, out string e).transform.localScale);
            Game.Until(() => Room.Sprites("GameRoomLuckyMahjongPanel(Clone)/mahjongZone").SequenceEqual(new[] { "down_wan_5" }), "the lucky tile face up");
            Game.Until(() => Room.Active("outBtn"), "round 8's settlement");
            Assert.False(Room.Active("GameRoomLuckyMahjongPanel(Clone)"));
            Assert.Equal("小明 卡五星x2 番：3 马：2 总分+24", Row(1));
            // The final result waits until the last settlement is closed.
            Assert.False(Room.Active("GameEndResultPanel(Clone)"));
            Game.Click("GameSettleAccountsPanel(Clone)/closeBtn");
            Game.Until(() => Room.Active("GameEndResultPanel(Clone)"), "the final result");
            Assert.Equal(new[] { "Tester", "小明", "小红" }, Enumerable.Range(0, 3).Select(i => Room.Text("playerItem(Clone)/playerName#" + i)));
            List<string> counts = Enumerable.Range(0, 5).Select(i => Room.Text("playerItem(Clone)/infoZone/infoItem(Clone)/title#" + i) + Room.Text("playerItem(Clone)/infoZone/infoItem(Clone)/count#" + i)).ToList();
            // The first five count rows belong to the first player, who won one self-drawn hand.
            Assert.Equal(new[] { "自摸次数：1", "胡牌次数：0", "点炮次数：0", "暗杠次数：0", "明杠次数：0" }, counts);
            Assert.Equal(new[] { "result_best", "result_worst" }, Room.Sprites("playerInfoZone").Where(s => s.StartsWith("result")));
            Assert.True(Room.Active("playerItem(Clone)/ownerIcon"));
            Assert.Equal("局数：8/8", Room.Text("GameEndResultPanel(Clone)/countDesc"));
        }
    }

    [Fact]
    public void RatingAnotherPlayerSendsThePlayerTheMarkAndTheMarkId()
    {
        using (ServerStandIn server = Final())
        {
            Game.Click("playerItem(Clone)/praiseBtn#1");
            // Rating the second player item sends opcode 264 with that player's id, the mark and
            // the mark id from message 15.
            Assert.Equal("000003ea01000000096d61726b2d30303031", Room.Next(server, 264, 0));
        }
    }

    [Fact]
    public void TheShareButtonsCaptureTheScreenAndShareTheImage()
    {
        using (ServerStandIn server = Final())
        {
            List<string> logs = new List<string>();
            // The share calls are seen only through the log, so every message is collected and
            // each wait looks for the share line carrying the captured image's path.
            Application.logMessageReceived += (text, stack, type) => logs.Add(text);
            string image = "\"imagePath\":\"" + Application.persistentDataPath + "/Share.png\"";
            Game.Click("shareFriendBtn");
            Game.Until(() => logs.Any(l => l.StartsWith("ShareSDK share to WeChat:") && l.Contains(image)), "the share to a friend");
            Game.Click("shareMomentsBtn");
            Game.Until(() => logs.Any(l => l.StartsWith("ShareSDK share to WeChatMoments:") && l.Contains(image)), "the share to moments");
        }
    }

    [Fact]
    public void TheOutButtonGoesBackToTheLobby()
    {
        using (ServerStandIn server = Final())
        {
            Game.Click("outBtn");
            Game.Until(() => Game.Shows("playerNameText \"Tester\""), "the lobby");
            Assert.False(Room.Active("GameRoomPanel(Clone)"));
            // Leaving also clears the room state, not only its panel.
            Assert.False(GameRoom.Instance.IsInGameRoom());
        }
    }

    [Fact]
    public void AnOwnerChangeShowsItsMessageAndTheReadyButtonAndARefusedRestartItsMessage()
    {
        using (ServerStandIn server = Final())
        {
            // With the game over, the ready button stays hidden until message 22 names the new
            // owner.
            Assert.False(Room.Active("readyBtn"));
            server.Type("send 22 int:1002");
            Game.Until(() => Room.Active("readyBtn"), "the ready button");
            Assert.True(Game.Shows("玩家[<color=red>小明</color>]消耗房卡成为房主，开启了新一轮的游戏!"));
            server.Type("send 21 byte:2");
            Game.Until(() => Game.Shows("你的房卡不足！"), "the refused restart");
        }
    }
}
