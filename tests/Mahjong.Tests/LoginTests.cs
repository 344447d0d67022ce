/*
 * Drives the client against a scripted server through login. A successful login must reach the
 * lobby with the player's data, and the client's login request (opcode 2) is read back field by
 * field from the hex the server recorded. The error test checks that empty fields are caught
 * before anything is sent, and that the server's error message shows after a single login request.
 */
using UnityEngine;
using Xunit;

public class LoginTests
{
    [Fact]
    public void LoggingInShowsTheLobbyWithThePlayersData()
    {
        using (ServerStandIn server = ServerStandIn.Example("login.txt"))
        {
            GameManager gm = Game.Start("127.0.0.1:" + server.Port);
            Game.Login(server);
            // The lobby is read only once both counters show, so the assertions below see the
            // filled-in panel rather than a half-drawn one.
            Game.Until(() => Game.Shows("roomCardCountText \"12\"") && Game.Shows("trampleText \"-2\""), "the lobby");
            string lobby = UIConsole.Show();
            Assert.Contains("playerNameText \"Tester\"", lobby);
            Assert.Contains("playerIdText \"ID:1001\"", lobby);
            Assert.Contains("praiseText \"7 \"", lobby);
            Assert.DoesNotContain("LoginPanel", lobby);
            Assert.DoesNotContain("dailiBtn", lobby);
            // account = the WeChat unionid, password = its MD5, platform 1, head url, sex, nickname
            ByteBuffer sent = ByteBuffer.Allocate(8);
            // Received(2) gives each opcode-2 payload as a hex string. The first one is loaded
            // into a buffer and read back in the order the fields were written, so a reordered or
            // missing field fails here.
            sent.WriteBytes(System.Convert.FromHexString(server.Received(2)[0]));
            Assert.Equal("wx001", sent.ReadString());
            Assert.Equal(ClientSocket.Md5L32(System.Text.Encoding.UTF8.GetBytes("wx001")), sent.ReadString());
            Assert.Equal(1, sent.ReadShort());
            Assert.Equal("http://img.example/1.png", sent.ReadString());
            Assert.Equal(1, sent.ReadByte());
            Assert.Equal("Tester", sent.ReadString());
            Game.Until(() => Game.Shows("desc \"欢迎来到卡五星麻将\"") || Game.Shows("desc \"文明游戏，快乐生活\""), "a notice in the marquee");
        }
    }

    [Fact]
    public void LoginErrorsAndEmptyFieldsShowTheirMessages()
    {
        using (ServerStandIn server = ServerStandIn.Example("login-error.txt"))
        {
            Game.Start("127.0.0.1:" + server.Port);
            Game.Connect(server);
            Game.Until(() => Game.Shows("loginBtn"), "the login panel");
            Game.Click("loginBtn");
            // The empty-field message appears straight after the click, with no wait on the
            // server.
            Assert.True(Game.Shows("账号或密码不能为空!"));
            Game.Click("closeBtn");
            Game.Login(server);
            Game.Until(() => Game.Shows("密码错误"), "the error message");
            // Only one login went out: the click with empty fields sent none.
            Assert.Single(server.Received(2));
        }
    }
}
