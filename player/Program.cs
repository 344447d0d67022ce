// The start: builds the main scene the way the Unity scene holds it, then runs the stand-in engine's frame loop and console.
// dotnet run --project player -- [server address] [host=address ...] [unionid=... nickname=... headimgurl=... sex=...]
using System;
using System.Reflection;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    static readonly string[] userKeys = { "unionid", "nickname", "headimgurl", "sex" };

    public static void Main(string[] args)
    {
        string server = "127.0.0.1:13356";
        foreach (string arg in args)
        {
            int eq = arg.IndexOf('=');
            if (eq < 0)
            {
                server = arg;
            }
            else if (Array.IndexOf(userKeys, arg.Substring(0, eq)) >= 0)
            {
                string value = arg.Substring(eq + 1);
                Host.WeChatUser[arg.Substring(0, eq)] = arg.StartsWith("sex=") ? (object)int.Parse(value) : value;
            }
            else
            {
                Host.HostMap[arg.Substring(0, eq)] = arg.Substring(eq + 1);
            }
        }
        BuildScene(server);
        UIConsole.Run(Console.In, Console.Out);
    }

    /// <summary>The main scene: GameManager with ShareSDK beside it, its UI and audio parents, ping text and the connect panel.</summary>
    public static GameManager BuildScene(string server)
    {
        GameObject main = new GameObject("GameManager");
        main.SetActive(false);
        main.AddComponent<ShareSDK>();
        GameManager gameManager = main.AddComponent<GameManager>();
        gameManager.uiPanel = Child(main, "uiPanel").transform;
        gameManager.audioPanel = Child(main, "audioPanel").transform;
        Set(gameManager, "pingText", Child(main, "pingText").AddComponent<Text>());

        GameObject testConnect = Child(main, "testConnect");
        Dropdown ip = Child(testConnect, "ip").AddComponent<Dropdown>();
        ip.captionText = Child(ip.gameObject, "caption").AddComponent<Text>();
        ip.captionText.text = server;
        Set(testConnect.AddComponent<TestConnect>(), "ip", ip);
        Set(testConnect.GetComponent<TestConnect>(), "connect", Child(testConnect, "connect").AddComponent<Button>());
        Set(gameManager, "testConnectGO", testConnect);

        main.SetActive(true);
        return gameManager;
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>A serialized private field, as the scene file gives it.</summary>
    public static void Set(object component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }
}
