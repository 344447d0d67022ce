/*
 * Drives the lobby of examples/lobby.txt. Lobby starts the game, logs in and waits until the
 * room-card text reads 12; tests then click panels and compare the hex bodies sent per opcode with
 * what was typed or picked, along with the replies shown on screen. Block cuts one object and what
 * it holds out of the console dump, so a panel's whole state can be compared, as it is across the
 * restart.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    /// <summary>examples/lobby.txt's agent (root power 100) logged in and in the lobby.</summary>
    static ServerStandIn Lobby()
    {
        ServerStandIn server = ServerStandIn.Example("lobby.txt");
        Game.Start("127.0.0.1:" + server.Port);
        LogIn(server);
        return server;
    }

    static void LogIn(ServerStandIn server)
    {
        Game.Login(server);
        // Waiting for the room-card count keeps later clicks from landing on the login panel.
        Game.Until(() => Game.Shows("roomCardCountText \"12\""), "the lobby");
    }

    static void RoomOpens()
    {
        // Checking both texts confirms the lobby was swapped for the room, not just that a room
        // panel was added.
        Game.Until(() => !Game.Shows("LobbyPanel") && Game.Shows("GameRoomPanel"), "the lobby closing and the room opening");
    }

    /// <summary>The shown lines of the object with that name and of what it holds.</summary>
    static string Block(string name)
    {
        string[] lines = UIConsole.Show().Split('\n');
        // FindIndex gives -1 when no line starts with the name, and the indexing on the next line
        // then throws.
        int at = System.Array.FindIndex(lines, l => l.TrimStart().StartsWith(name));
        int indent = lines[at].Length - lines[at].TrimStart().Length;
        // With the name at indent 4, this takes its line and every following line indented more
        // than 4, stopping at the first line at indent 4 or less.
        return string.Join("\n", lines.Skip(at).TakeWhile((l, i) => i == 0 || l.Length - l.TrimStart().Length > indent));
    }

    [Fact]
    public void CreatingARoomSendsThePickedOptionsWhichComeBackAfterARestart()
    {
        using (ServerStandIn server = Lobby())
        {
            Game.Click("createBtn");
            foreach (string option in new[] { "买马玩法", "16局", "16番封顶", "maiMa/addPiao/加漂", "黄庄赔大", "亮倒自摸买马" })
            {
                Game.Click(option);
            }
            // The panel's dump is kept so that the picks can be compared after the restart.
            string picked = Block("CreateRoomPanel");
            Game.Click("CreateRoomPanel(Clone)/createBtn");
            Game.Until(() => Game.Shows("房卡不足，请购买！"), "the reply 4");
            // gameId 2; type 3; 16 rounds (2); 16 fan (2); kaiGangFan 2 (its toggle 1, reversed); liangPai 1;
            // 黄庄赔大 2; addKan 1; 加漂 2; luckyZimo 3 (its toggle 2, one higher for type 3)
            Assert.Equal("00000002" + "030202020102010203", server.Received(6)[0]);

            // The player restarts with the same data folder (its connection ends first, as with a process that ends).
            server.Type("close");
            Game.Until(() => Game.Shows("与服务器连接断开"), "the connection to end");
            // Host.Reset and BuildScene are used instead of Game.Start, so persistentDataPath
            // keeps the same folder and the saved picks can come back.
            Host.Reset();
            Program.BuildScene("127.0.0.1:" + server.Port);
            LogIn(server);
            Game.Click("createBtn");
            Assert.Equal(picked, Block("CreateRoomPanel"));
            Game.Click("CreateRoomPanel(Clone)/createBtn");
            // The second create gets error 9 from the script; closing the message and creating
            // once more opens the room.
            Game.Until(() => Game.Shows("错误代码 9"), "the reply 9");
            Game.Click("PopupMessagePanel(Clone)/closeBtn");
            Game.Click("CreateRoomPanel(Clone)/createBtn");
            RoomOpens();
            // All three opcode-6 bodies equal the first, so the restored options were sent
            // unchanged.
            Assert.Equal(Enumerable.Repeat(server.Received(6)[0], 3), server.Received(6));
        }
    }

    [Fact]
    public void JoiningARoomSendsTheTypedIdAndTheKeypadLocksUntilADigitIsDeleted()
    {
        using (ServerStandIn server = Lobby())
        {
            Game.Click("joinRoomBtn");
            foreach (char digit in "123456")
            {
                Game.Click("num" + digit);
            }
            // After six digits the sixth number image shows the sprite for 6.
            Assert.Contains("numImages5 <join_room_show_num_6>", UIConsole.Show());
            Game.Until(() => Game.Shows("无效的房间ID！"), "the reply 1");
            // 0001e240 is 123456 as a big-endian int; the next body, 0001e241, is 123457, with the
            // last digit replaced by 7 after the delete.
            Assert.Equal("0001e240", server.Received(7)[0]);
            Game.Click("PopupMessagePanel(Clone)/closeBtn");
            // With six digits typed the keypad is locked, so num7 reports not interactable until
            // delBtn removes one.
            Assert.Contains("not interactable", UIConsole.Click("num7"));
            Game.Click("delBtn");
            Game.Click("num7");
            Game.Until(() => Game.Shows("房间玩家已满！"), "the reply 2");
            Assert.Equal("0001e241", server.Received(7)[1]);
            Game.Click("PopupMessagePanel(Clone)/closeBtn");
            // resetBtn clears every digit, so the next six clicks form 654321, sent as 0009fbf1.
            Game.Click("resetBtn");
            foreach (char digit in "654321")
            {
                Game.Click("num" + digit);
            }
            RoomOpens();
            Assert.Equal("0009fbf1", server.Received(7)[2]);
        }
    }

    [Fact]
    public void HelpAndPayShowTheAssetHostsTexts()
    {
        using (ServerStandIn server = Lobby())
        {
            // Both texts come from the asset host; waiting for them keeps the panels from opening
            // before their text is set.
            Game.Until(() => GameManager.Instance.HelpDesc != null && GameManager.Instance.DaiLiDesc != null, "help.txt and daili.txt");
            Game.Click("helpBtn");
            Assert.Contains("desc \"卡五星：三人麻将，只用筒、条两门和中发白。", UIConsole.Show());
            Game.Click("HelpPanel(Clone)/closeBtn");
            Game.Click("payBtn");
            Assert.Contains("messageText \"充值请联系代理，微信：agent001", UIConsole.Show());
        }
    }

    [Fact]
    public void AnAgentGivesRoomCardsAndSeesTheResult()
    {
        using (ServerStandIn server = Lobby())
        {
            Game.Click("dailiBtn");
            Assert.Contains("dailiId \"代理ID：1001\"", UIConsole.Show());
            UIConsole.Type("inputId", "1002");
            UIConsole.Type("inputCount", "5");
            Game.Click("sendBtn");
            Game.Until(() => Game.Shows("resultDesc \"赠送者ID不存在\""), "the reply 2");
            // 000003ea00000005 is the typed id 1002 followed by the count 5, each a big-endian
            // int.
            Assert.Equal("000003ea00000005", server.Received(24577)[0]);
            Game.Click("PopupMessagePanel(Clone)/closeBtn");
            Game.Click("sendBtn");
            // The second send reuses the same inputs; the agent's card count then reads 7, which
            // is 12 less the 5 given.
            Game.Until(() => Game.Shows("resultDesc \"赠送成功\"") && Game.Shows("dailiCardCount \"房卡数：7\""), "the reply 0 and the cards left");
        }
    }

    [Fact]
    public void SettingsMuteTheSourcesAndAreKept()
    {
        using (ServerStandIn server = Lobby())
        {
            // A click sound is played first so that soundArray holds a source to check for mute.
            AudioManager.Instance.PlayUI_SFX("audio_button_click");
            AudioSource music = AudioManager.Instance.bmg.GetComponent<AudioSource>();
            AudioSource sound = AudioManager.Instance.soundArray[0].GetComponent<AudioSource>();
            Game.Click("settingsBtn");
            Game.Click("bmg/off");
            Game.Click("sound/off");
            Assert.True(music.mute && sound.mute);
            Game.Click("PopupSettingsPanel(Clone)/closeBtn");
            Game.Until(() => !Game.Shows("PopupSettingsPanel"), "the panel to close");
            Game.Click("settingsBtn");
            // The reopened panel must show off ticked in both rows, read back from the kept
            // setting rather than from defaults.
            Assert.Matches(@"bmg\s+off \[x\]\s+on \[ \]\s+sound\s+off \[x\]", Block("PopupSettingsPanel"));
            Assert.False(SettingManager.Instance.BMG || SettingManager.Instance.Sound);
            Game.Click("bmg/on");
            Assert.False(music.mute);
        }
    }

    [Fact]
    public void TheMarqueeKeepsRollingNotices()
    {
        using (ServerStandIn server = Lobby())
        {
            string[] notices = { "desc \"欢迎来到卡五星麻将\"", "desc \"文明游戏，快乐生活\"" }; // examples/www/UnityAsset/notice.txt
            Game.Until(() => notices.Any(Game.Shows), "a notice");
            // A notice appears, then no desc line shows while it rolls out, then one appears
            // again, which shows the marquee repeats.
            Game.Until(() => !Game.Shows("desc \""), "the notice to roll out");
            Game.Until(() => notices.Any(Game.Shows), "the next notice");
        }
    }

    [Fact]
    public void QuitAsksAndThenEndsThePlayer()
    {
        using (ServerStandIn server = Lobby())
        {
            Game.Click("quitBtn");
            Game.Click("canelBtn");
            // canelBtn must close the question without setting quitRequested.
            Game.Until(() => !Game.Shows("是否同意退出本游戏?"), "the question to close");
            Assert.False(Host.quitRequested);
            Game.Click("quitBtn");
            Game.Click("okBtn");
            // quitRequested is already set when the ok click returns, so no wait is needed.
            Assert.True(Host.quitRequested);
        }
    }
}
