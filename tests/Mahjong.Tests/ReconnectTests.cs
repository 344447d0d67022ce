/*
 * Covers losing and regaining the server connection. A dropped or reset socket must show the
 * disconnect message and lead back to the login panel. A pause of more than a minute must
 * reconnect and send a fresh login (opcode 2) with the same account, or a relog into the room when
 * a room id is known. Pings go out every five seconds and are timed and logged, and two unanswered
 * pings lead to a new login. Time is moved with Host.Pause, SkipTime and RunFor.
 */
using UnityEngine;
using Xunit;

public class ReconnectTests
{
    [Fact]
    public void ADroppedConnectionShowsTheMessageAndOkReconnectsToTheLoginPanel()
    {
        using (ServerStandIn server = ServerStandIn.Example("reconnect.txt"))
        {
            Game.Start("127.0.0.1:" + server.Port);
            Game.Login(server);
            Game.Until(() => Game.Shows("与服务器连接断开，请重新登录!"), "the message");
            Game.Click("okBtn");
            Game.Until(() => Game.Shows("loginBtn"), "the login panel again");
            Assert.DoesNotContain("LobbyPanel", UIConsole.Show());
        }
    }

    [Fact]
    public void AResetConnectionShowsTheMessageToo()
    {
        using (ServerStandIn server = ServerStandIn.Example("login.txt"))
        {
            Game.Start("127.0.0.1:" + server.Port);
            Game.Login(server);
            Game.Until(() => Game.Shows("LobbyPanel"), "the lobby");
            server.Type("reset");
            // at once, not when the next ping (5 s after the connection) finds the socket gone
            Game.Until(() => Game.Shows("与服务器连接断开，请重新登录!"), "the message", 2);
        }
    }

    [Fact]
    public void APauseOfOverAMinuteReconnectsQuietlyAndLogsInAgain()
    {
        using (ServerStandIn server = ServerStandIn.Example("relogin.txt"))
        {
            GameManager gm = Game.Start("127.0.0.1:" + server.Port);
            Game.Login(server);
            Game.Until(() => gm.PlayerRoomCard == 12, "the lobby");
            // The 59 s pause must keep the connection and the 61 s pause must not, so the limit
            // lies between them. Each pause is followed by half a second of running for the client
            // to react.
            foreach (float seconds in new[] { 59f, 61f })
            {
                Host.Pause(true);
                Host.SkipTime(seconds);
                Host.Pause(false);
                Host.RunFor(0.5f);
            }
            // The script answers the second login with one fewer room card, so the count of 11
            // shows the client took that reply.
            Game.Until(() => gm.PlayerRoomCard == 11, "the second login's reply");
            Assert.Equal(2, server.Received(2).Count); // the 59 s pause kept the connection
            Assert.Equal(server.Received(2)[0].Substring(0, 90), server.Received(2)[1].Substring(0, 90)); // the account and password again
            Assert.EndsWith("01" + "00000006" + "546573746572", server.Received(2)[1]); // sex 1 and the nickname Tester, as PLAYER_INFO gave them
            Assert.DoesNotContain("PopupMessagePanel", UIConsole.Show());
        }
    }

    [Fact]
    public void PingsAreTimedAndSentAsClientLogsWithErrorsAndTwoUnansweredLogInAgain()
    {
        using (ServerStandIn server = ServerStandIn.Example("ping.txt"))
        {
            Game.Start("127.0.0.1:" + server.Port);
            Game.Login(server);
            Game.Until(() => Game.Shows("LobbyPanel"), "the lobby");
            // An error logged through Unity is forwarded to the server as a client log carrying
            // its type and its message.
            UnityEngine.Debug.LogError("an error of the game");
            Game.Until(() => server.Logged("client error or exception: type[Error] condition[an error of the game]"), "the error log");
            // Moving past five seconds triggers the first ping. Its answer produces the
            // InstantPing log and a ping text in milliseconds.
            Host.SkipTime(5.1f);
            Game.Until(() => server.Logged("client ver: android-a9.3 InstantPing: "), "the answered ping's log");
            Assert.Matches("^ping:[0-9]+ms$", Room.Text("pingText"));
            // After pings 2 and 3 there is still only one login. The next five-second step, with
            // two pings unanswered, sends the second one.
            for (int ping = 2; ping <= 3; ping++)
            {
                Host.SkipTime(5.1f);
                Game.Until(() => server.Received((int)OpcodeIndex.SEND_PING).Count == ping, "ping " + ping);
            }
            Assert.Single(server.Received(2));
            Host.SkipTime(5.1f);
            Game.Until(() => server.Received(2).Count == 2, "the login after two unanswered pings");
        }
    }

    [Fact]
    public void ARoomIdAtLoginRebuildsTheGameAndLongPausesRelogIntoItOrFallBackToALogin()
    {
        using (ServerStandIn server = ServerStandIn.Example("reenter.txt"))
        {
            Game.Start("127.0.0.1:" + server.Port);
            Game.Login(server);
            Game.Until(() => Game.Shows("<front_wan_8>"), "the rebuilt room");
            Assert.Equal("000d9038", server.Received(13)[0]); // room 888888
            string room = UIConsole.Show();
            // Tester's hand as the history leaves it (中 and a 1 wan discarded, 7 and 8 wan drawn)
            foreach (string tile in new[] { "wan_1", "wan_2", "wan_3", "wan_4", "wan_5", "wan_6", "wan_7", "wan_8", "tong_1", "tong_2", "tong_3", "suo_2", "suo_3" })
            {
                Assert.Contains("<front_" + tile + ">", room);
            }
            Assert.DoesNotContain("<front_zi_zhong>", room);
            Assert.Contains("_down_tong_6>", room); // Alice's liang lies face up
            Assert.Contains("_down_suo_7>", room);
            // With a room id known, a 61 s pause makes the client relog into the room with opcode
            // 32 and rejoin it with a second opcode-13 request.
            Host.Pause(true);
            Host.SkipTime(61);
            Host.Pause(false);
            Game.Until(() => Game.Shows("down_suo_9>"), "the room again after the relogin, with Alice's next discard");
            Assert.StartsWith("000003e9", server.Received(32)[0]); // player 1001, account, password
            Assert.Equal(2, server.Received(13).Count);
            // The script refuses the second relog, so the client falls back to a plain login (a
            // second opcode-2 message) and returns to the lobby.
            Host.Pause(true);
            Host.SkipTime(61);
            Host.Pause(false);
            Game.Until(() => Game.Shows("LobbyPanel") && !Game.Shows("GameRoomPanel"), "the lobby after the refused relogin");
            Assert.Equal(2, server.Received(2).Count);
        }
    }
}
