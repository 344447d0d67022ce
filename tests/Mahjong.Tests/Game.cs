using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The server stand-in (stubs/GameServer) run with a script on a free port; its standard output is kept.</summary>
public sealed class ServerStandIn : IDisposable
{
    readonly Process process;
    readonly List<string> lines = new List<string>();
    public readonly int Port = FreePort();

    /// <summary>An example script of examples/, with the asset host examples/www on a free port that WWW is pointed at.</summary>
    public static ServerStandIn Example(string name)
    {
        int httpPort = FreePort();
        Host.HostMap["game.example:85"] = "127.0.0.1:" + httpPort;
        return new ServerStandIn(File.ReadAllText(Path.Combine(Root, "examples", name)), Path.Combine(Root, "examples/www"), httpPort);
    }

    static string Root
    {
        get { return Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../../..")); }
    }

    public ServerStandIn(string script, string www = null, int httpPort = 0)
    {
        string file = Path.GetTempFileName();
        File.WriteAllText(file, script);
        string bin = AppContext.BaseDirectory.TrimEnd('/');
        string config = Path.Combine(Path.GetFileName(Path.GetDirectoryName(bin)), Path.GetFileName(bin));
        string dll = Path.Combine(Root, "stubs/GameServer/bin", config, "GameServer.dll");
        ProcessStartInfo start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, RedirectStandardInput = true };
        foreach (string arg in new[] { dll, file, Port.ToString() }.Concat(www == null ? new string[0] : new[] { www, httpPort.ToString() }))
        {
            start.ArgumentList.Add(arg);
        }
        process = Process.Start(start);
        process.OutputDataReceived += (s, e) => { lock (lines) { if (e.Data != null) lines.Add(e.Data); } };
        process.BeginOutputReadLine();
        process.BeginErrorReadLine();
        Assert.True(WaitFor(() => Has("listening"), 20), "the server stand-in did not start");
    }

    public static int FreePort()
    {
        TcpListener l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    public bool Has(string prefix)
    {
        lock (lines) { return lines.Any(l => l.StartsWith(prefix)); }
    }

    /// <summary>The bodies (hex) the client sent with this opcode.</summary>
    public List<string> Received(int opcode)
    {
        lock (lines) { return lines.Where(l => l.StartsWith("recv " + opcode + " ") || l == "recv " + opcode).Select(l => l.Length > 6 + opcode.ToString().Length ? l.Substring(6 + opcode.ToString().Length) : "").ToList(); }
    }

    /// <summary>Whether the client sent a client log (SEND_CLIENT_LOG) holding this text.</summary>
    public bool Logged(string text)
    {
        string hex = Convert.ToHexString(System.Text.Encoding.UTF8.GetBytes(text)).ToLower();
        return Received((int)OpcodeIndex.SEND_CLIENT_LOG).Exists(body => body.Contains(hex));
    }

    /// <summary>Sends a line to the server's standard input (send ..., as typed).</summary>
    public void Type(string line)
    {
        process.StandardInput.WriteLine(line);
        process.StandardInput.Flush();
    }

    static bool WaitFor(Func<bool> condition, float seconds)
    {
        Stopwatch sw = Stopwatch.StartNew();
        while (!condition() && sw.Elapsed.TotalSeconds < seconds)
        {
            System.Threading.Thread.Sleep(20);
        }
        return condition();
    }

    public void Dispose()
    {
        try { process.Kill(); } catch (InvalidOperationException) { }
        process.WaitForExit();
    }
}

/// <summary>The player's main scene on the engine stand-in, with a fresh data folder.</summary>
public static class Game
{
    public static GameManager Start(string server)
    {
        // A connect still under way when the last scene is cleared would find its socket gone on the pool thread.
        System.Threading.Thread.Sleep(100);
        Host.Reset();
        UnityEngine.Debug.echo = false;
        Application.persistentDataPath = Path.Combine(Path.GetTempPath(), "mahjong-tests-" + Guid.NewGuid().ToString("N"));
        return Program.BuildScene(server);
    }

    /// <summary>Runs frames until the condition holds; fails the test after the time.</summary>
    public static void Until(Func<bool> condition, string what, float seconds = 10)
    {
        Assert.True(Host.RunFor(seconds, condition), "timed out waiting for " + what + "\n" + UIConsole.Show());
    }

    public static bool Shows(string text)
    {
        return UIConsole.Show().Contains(text);
    }

    public static void Click(string path)
    {
        Assert.StartsWith("clicked", UIConsole.Click(path));
    }

    public static void Connect(ServerStandIn server)
    {
        Click("testConnect/connect");
        Until(() => server.Has("connect "), "the connection");
    }

    /// <summary>Connects, and logs in on the login panel as the WeChat user wx001 (Tester).</summary>
    public static void Login(ServerStandIn server)
    {
        Host.WeChatUser["unionid"] = "wx001";
        Host.WeChatUser["nickname"] = "Tester";
        Host.WeChatUser["headimgurl"] = "http://img.example/1.png";
        Host.WeChatUser["sex"] = 1;
        if (Shows("testConnect"))
        {
            Connect(server);
        }
        Until(() => Shows("loginBtn"), "the login panel");
        UIConsole.Type("account", "a");
        UIConsole.Type("password", "b");
        Click("loginBtn");
        Until(() => server.Received(2).Count > 0, "the login message");
    }
}

/// <summary>The game room: entering it, its objects and the own hand as GameRoom holds it.</summary>
public static class Room
{
    /// <summary>Starts the game and logs in with a script that opens a room after the login, and waits for the room.</summary>
    public static void Enter(ServerStandIn server)
    {
        Game.Start("127.0.0.1:" + server.Port);
        Game.Login(server);
        Game.Until(() => Game.Shows("roomText \"房间ID:"), "the game room");
    }

    /// <summary>A script that logs in to room 123456 with 小明 (1002, a woman) and 小红 (1003), and deals Tester (the banker) this hand.</summary>
    public static string Script(string hand)
    {
        return "connect\n  send 1 int:10009\non 2\n  send 2 byte:0\n  send 4 bool:false int:1001 str:wx001 str:Tester str: byte:1 int:0 int:0\n"
            + "  send 6 byte:0 int:123456\n  send 25 int:2 byte:2 byte:1 byte:1 byte:1 byte:1 byte:1 byte:2 byte:1 byte:0\n"
            + "  send 9 short:3 int:1001 str:wx001 str:Tester str: byte:1 int:0 int:0 str:10.0.0.1 bool:true int:0 int:1002 str:wx002 str:小明 str: byte:2 int:0 int:0 str:10.0.0.2 bool:true int:0"
            + " int:1003 str:wx003 str:小红 str: byte:2 int:0 int:0 str:10.0.0.3 bool:true int:0\n"
            + "  send 11 int:2 int:1001 bytes: bytes:" + hand + "\n";
    }

    /// <summary>Whether the object at PATH (a unique end of its path) is active.</summary>
    public static bool Active(string path)
    {
        return UIConsole.Find(path, g => true, out string error) != null;
    }

    /// <summary>The text shown at PATH.</summary>
    public static string Text(string path)
    {
        return UIConsole.Find(path, g => true, out string error).GetComponent<UnityEngine.UI.Text>().text;
    }

    /// <summary>The tile values of a seat's hand as GameRoom holds them (0 for a face-down tile).</summary>
    public static List<int> Hand(int seat)
    {
        List<PlayerMahjongInfo> infos = (List<PlayerMahjongInfo>)typeof(GameRoom).GetField("playerMahjongInfos", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(GameRoom.Instance);
        return infos[seat].GetMD.Select(md => md.DataVal).ToList();
    }

    /// <summary>The sprite names shown under PATH (e.g. mahjong0/mahjongZone), in order; none where PATH is not shown.</summary>
    public static List<string> Sprites(string path)
    {
        GameObject zone = UIConsole.Find(path, g => true, out string error);
        return zone == null ? new List<string>() : zone.GetComponentsInChildren<UnityEngine.UI.Image>().Where(i => i.sprite != null && i.enabled).Select(i => i.sprite.name).ToList();
    }

    /// <summary>The sprite names of the tiles under PATH that can be clicked.</summary>
    public static List<string> Clickable(string path)
    {
        GameObject panel = UIConsole.Find(path, g => true, out string error);
        return panel.GetComponentsInChildren<MahjongItemController>().Where(m => m.GetComponent<UnityEngine.UI.Button>().interactable)
            .Select(m => m.GetComponentInChildren<UnityEngine.UI.Image>().sprite.name).ToList();
    }

    /// <summary>The buttons the action popup offers, in order ("" without a popup).</summary>
    public static string Offered()
    {
        GameObject zone = UIConsole.Find("PopupPlayerActionPanel(Clone)/zone", g => true, out string error);
        return zone == null ? "" : string.Join(" ", Enumerable.Range(0, zone.transform.childCount).Select(zone.transform.GetChild).Where(t => t.gameObject.activeSelf).Select(t => t.name));
    }

    /// <summary>Waits for the client's next message with this opcode after the ones already seen, and returns its body (hex).</summary>
    public static string Next(ServerStandIn server, int opcode, int seen)
    {
        Game.Until(() => server.Received(opcode).Count > seen, "message " + opcode);
        return server.Received(opcode)[seen];
    }
}
