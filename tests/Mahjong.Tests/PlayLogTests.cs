/*
 * Checks the play-log screens after login. The lobby's log data arrives, the log list shows rooms
 * newest first, and clicking a row requests that room's rounds with opcode 266. A round's replay
 * button requests the replay with opcode 267. The replay test then drives the replay panel's
 * play/pause and speed buttons up to the settlement. Leaving the replay must bring back the rounds
 * panel, and the client asks the server for the rounds again to rebuild it.
 */
using UnityEngine;
using Xunit;

public class PlayLogTests
{
    [Fact]
    public void PlayLogsListTheRoomsNewestFirstAndARowListsItsRounds()
    {
        using (ServerStandIn server = ServerStandIn.Example("playlog.txt"))
        {
            Game.Start("127.0.0.1:" + server.Port);
            Game.Login(server);
            // The button is clicked only after the log data has reached the player info, so it
            // opens a filled list.
            Game.Until(() => GameManager.Instance.playerInfo.playLogDatas != null, "the play logs");
            Game.Click("playLogBtn");
            string logs = UIConsole.Show();
            // each row: the room, then the player's own points, then the two others' names and points
            Assert.Matches("(?s)num \"1\".*roomId \"654321\".*myLog \"9\"\\s+other1Name \"Alice\"\\s+other1Log \"-2\".*num \"2\".*roomId \"123456\".*myLog \"12\"", logs);
            // #0 picks the first matching button, the top row, which the previous assertion showed
            // is the newest room.
            Game.Click("logDataBtn#0");
            Game.Until(() => Game.Shows("LobbyPlayLogNodePanel"), "the rounds");
            Assert.Equal("000000056C6F672D32", server.Received(266)[0].ToUpper()); // the log id "log-2"
            // the rounds, the latest first
            Assert.Matches("(?s)LobbyPlayLogNodePanel.*roomId \"654321\"\\s+myLog \"1\".*roomId \"654321\"\\s+myLog \"8\"", UIConsole.Show());
        }
    }

    [Fact]
    public void AReplayPlaysTheRoundBackAndLeavingItReopensTheRounds()
    {
        using (ServerStandIn server = ServerStandIn.Example("playlog.txt"))
        {
            Game.Start("127.0.0.1:" + server.Port);
            Game.Login(server);
            Game.Until(() => GameManager.Instance.playerInfo.playLogDatas != null, "the play logs");
            Game.Click("playLogBtn");
            Game.Click("logDataBtn#0");
            Game.Until(() => Game.Shows("replayBtn"), "the rounds");
            Game.Click("replayBtn#1"); // round r3
            Game.Until(() => Game.Shows("GameRoomReplayPanel") && Game.Shows("<front_zi_zhong>"), "the replay of the dealt hands");
            Assert.Equal("000000027233", server.Received(267)[0]);
            Assert.DoesNotContain("LobbyPanel", UIConsole.Show());
            Game.Click("playOrPuaseBtn");
            // Two seconds of running while paused must leave the dealt hand unchanged, as the next
            // assertion checks.
            Host.RunFor(2);
            Assert.Contains("<front_zi_zhong>", UIConsole.Show()); // paused before Tester discards 中 (the second step)
            Game.Click("playOrPuaseBtn");
            Game.Click("playSpeedBtn");
            Game.Until(() => !Game.Shows("<front_zi_zhong>"), "the discard", 2);
            Game.Until(() => Game.Shows("GameSettleAccountsPanel"), "the settlement at 2x", 5);
            Assert.Equal(13, Room.Sprites("mahjong0/mahjongZone").Count); // the hu tile only in the drawn zone, though Tester's result is listed second
            Game.Click("breakBtn");
            Game.Click("PopupMessagePanel(Clone)/okBtn");
            Game.Until(() => Game.Shows("LobbyPlayLogNodePanel"), "the rounds again");
            // A second opcode-266 request shows the rounds panel was rebuilt from the server's
            // answer after the replay was left.
            Assert.Equal(2, server.Received(266).Count);
            Assert.DoesNotContain("GameRoomPanel", UIConsole.Show());
        }
    }
}
