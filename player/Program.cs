// The start: builds the main scene the way the Unity scene holds it, then runs the stand-in engine's frame loop and console.
// dotnet run --project player -- [server address] [host=address ...] [unionid=... nickname=... headimgurl=... sex=...]
using System;
using System.Reflection;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// An argument whose key is one of these goes into Host.WeChatUser; any other key=value
    /// argument goes into Host.HostMap.
    /// </summary>
    static readonly string[] userKeys = { "unionid", "nickname", "headimgurl", "sex" };

    public static void Main(string[] args)
    {
        // This address is used when no argument without '=' is given; each such argument replaces
        // the previous one, so the last one wins.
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
                // The key is cut at the first '=', so "nickname=a=b" stores "a=b". Only sex is
                // stored as a boxed int, and a value such as "sex=x" throws from int.Parse before
                // any scene is built.
                Host.WeChatUser[arg.Substring(0, eq)] = arg.StartsWith("sex=") ? (object)int.Parse(value) : value;
            }
            else
            {
                // A repeated key overwrites the earlier value, so the last one on the command line
                // wins.
                Host.HostMap[arg.Substring(0, eq)] = arg.Substring(eq + 1);
            }
        }
        // The scene is built before the console loop starts, so the first frame and the first
        // command already see every object.
        BuildScene(server);
        UIConsole.Run(Console.In, Console.Out);
    }

    /// <summary>The main scene: GameManager with ShareSDK beside it, its UI and audio parents, ping text, the connect panel and the debug panel.</summary>
    public static GameManager BuildScene(string server)
    {
        GameObject main = new GameObject("GameManager");
        // The root stays inactive until the end of BuildScene, so its components are only
        // activated after every reference below has been wired.
        main.SetActive(false);
        main.AddComponent<ShareSDK>();
        GameManager gameManager = main.AddComponent<GameManager>();
        gameManager.uiPanel = Child(main, "uiPanel").transform;
        gameManager.audioPanel = Child(main, "audioPanel").transform;
        // Set is used for serialized fields that need reflection, while the public fields are
        // assigned directly.
        Set(gameManager, "pingText", Child(main, "pingText").AddComponent<Text>());

        GameObject testConnect = Child(main, "testConnect");
        Dropdown ip = Child(testConnect, "ip").AddComponent<Dropdown>();
        ip.captionText = Child(ip.gameObject, "caption").AddComponent<Text>();
        // The dropdown's caption starts out showing the server address from the command line.
        ip.captionText.text = server;
        Set(testConnect.AddComponent<TestConnect>(), "ip", ip);
        // GetComponent finds the TestConnect added on the line above, so both of its fields land
        // on the same instance.
        Set(testConnect.GetComponent<TestConnect>(), "connect", Child(testConnect, "connect").AddComponent<Button>());
        Set(gameManager, "testConnectGO", testConnect);

        GameObject debug = Child(main, "debug");
        TestLog log = Child(debug, "TestLog").AddComponent<TestLog>();
        log.scrollPanel = Child(log.gameObject, "scrollPanel").transform;
        log.itemPrefab = Child(log.gameObject, "itemPrefab");
        log.itemPrefab.AddComponent<Text>();
        log.itemPrefab.SetActive(false);
        DebugButton<TestHu>(debug);
        DebugButton<TestMd5>(debug);
        DebugButton<TestClearPlayerPrefs>(debug);
        DebugButton<TestApplicationPause>(debug);
        // The boxed value must have the field's type, so roomId takes an int here and logId takes
        // a string.
        Set(DebugButton<TestEnterRoom>(debug), "roomId", 123456);
        Set(DebugButton<TestPlayLogInfo>(debug), "logId", "1");
        DebugButton<TestWriteFile>(debug);
        DebugButton<TestGameRoom>(debug);
        DebugButton<TestMahjongSelectAction>(debug);

        TestChat chat = DebugButton<TestChat>(debug);
        chat.msgs = new[] { "测试消息一", "测试消息二" };
        chat.view = Child(chat.gameObject, "marqueePanel").AddComponent<LobbyMarqueePanelController>();
        GameObject panel = Child(chat.view.gameObject, "panel");
        panel.SetActive(false);
        Set(chat.view, "panel", panel);
        Set(chat.view, "desc", Child(panel, "desc").AddComponent<Text>());
        Set(chat.view, "moveSpeed", 40f);

        TestSpriteNumberController number = DebugButton<TestSpriteNumberController>(debug);
        number.controller = Child(number.gameObject, "controller").AddComponent<SpriteNumberController>();
        // Ten sprites, where index i is named i ("0" to "9").
        number.controller.numberSprites = new Sprite[10];
        for (int i = 0; i < 10; i++)
        {
            number.controller.numberSprites[i] = new Sprite { name = i.ToString() };
        }
        for (int i = 0; i < 3; i++)
        {
            // Three children named digit0, digit1 and digit2, each holding an Image.
            Child(number.controller.gameObject, "digit" + i).AddComponent<Image>();
        }

        main.SetActive(true);
        return gameManager;
    }

    /// <summary>A debug button of the scene: a child holding a Button and the component that listens to it.</summary>
    static T DebugButton<T>(GameObject panel) where T : Component
    {
        // The child is named after the component type, for example "TestHu", and that name is the
        // path a console click uses.
        GameObject go = Child(panel, typeof(T).Name);
        go.AddComponent<Button>();
        return go.AddComponent<T>();
    }

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject go = new GameObject(name);
        // With false, the child keeps its local position instead of its world position.
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>A serialized private field, as the scene file gives it.</summary>
    public static void Set(object component, string field, object value)
    {
        // GetField returns null for a name that matches no field, and then SetValue throws a
        // NullReferenceException.
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }
}
