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
            Game.Until(() => GameManager.Instance.playerInfo.playLogDatas != null, "the play logs");
            Game.Click("playLogBtn");
            string logs = UIConsole.Show();
            // each row: the room, then the player's own points, then the two others' names and points
            Assert.Matches("(?s)num \"1\".*roomId \"654321\".*myLog \"-2\"\\s+other1Name \"Alice\"\\s+other1Log \"6\".*num \"2\".*roomId \"123456\".*myLog \"12\"", logs);
            Game.Click("logDataBtn#1");
            Game.Until(() => Game.Shows("LobbyPlayLogNodePanel"), "the rounds");
            Assert.Equal("000000056C6F672D32", server.Received(266)[0].ToUpper()); // the log id "log-2"
            // the rounds, the latest first
            Assert.Matches("(?s)LobbyPlayLogNodePanel.*roomId \"654321\"\\s+myLog \"1\".*roomId \"654321\"\\s+myLog \"-3\"", UIConsole.Show());
        }
    }
}
