/*
 * Runs the client against a scripted server process. The script answers a new connection with
 * message 1, after which the login panel replaces the connect test button. A port with nothing
 * listening shows the connect-fail text. A message sent under a wrong key is dropped, leaving
 * PlayerRoomCard at 0.
 */
using UnityEngine;
using Xunit;

public class ConnectTests
{
    const string Version = "connect\n  send 1 int:10009\n";

    [Fact]
    public void ConnectingShowsTheLoginPanel()
    {
        using (ServerStandIn server = new ServerStandIn(Version))
        {
            Game.Start("127.0.0.1:" + server.Port);
            Game.Connect(server);
            Game.Until(() => Game.Shows("loginBtn [button]"), "the login panel");
            Assert.Contains("account [input", UIConsole.Show());
            Assert.False(Game.Shows("testConnect"));
        }
    }

    [Fact]
    public void AClosedPortShowsTheConnectFailMessage()
    {
        // FreePort stops its listener before returning, so nothing accepts on that port and the
        // connect must fail.
        Game.Start("127.0.0.1:" + ServerStandIn.FreePort());
        Game.Click("connect");
        Game.Until(() => Game.Shows("连接服务器失败，请重新登录!"), "the fail message");
        Assert.False(Game.Shows("LoginPanel"));
    }

    [Fact]
    public void AReplyWithAWrongKeyIsDiscarded()
    {
        // Once logged in, the discard callback reports the discarded body to the server as a client log.
        string script = Version + "on 2\n  send 2 byte:0\n  badkey 5 int:77\n";
        // The client logs the discard only once logged in, so Login has to finish before the
        // server log can hold the text.
        using (ServerStandIn server = new ServerStandIn(script))
        {
            GameManager gm = Game.Start("127.0.0.1:" + server.Port);
            Game.Login(server);
            Game.Until(() => server.Logged("client discard package"), "the discard log");
            Assert.Equal(0, gm.PlayerRoomCard);
        }
    }
}
