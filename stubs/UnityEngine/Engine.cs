// Stand-in for the Unity engine (UnityEngine): Application, Debug, PlayerPrefs, WWW, JsonUtility, math types,
// and the assets and components that only keep their state (art and sound are missing: blank placeholders stand in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum LogType
    {
        Error,
        Warning,
        Log,
        Exception
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Setting this changes nothing in this stub, unlike Unity, where the value controls when
        /// the device screen dims.
        /// </summary>
        public static int sleepTimeout;
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>
        /// This is a settable field here, whereas Unity's persistentDataPath is read-only.
        /// PlayerPrefs rereads its file whenever this path has changed.
        /// </summary>
        public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "persistent");

        public static string dataPath
        {
            get { return AppContext.BaseDirectory; }
        }

        public static NetworkReachability internetReachability
        {
            // This always reports a local network in this stub, unlike Unity, which reports the
            // device's actual connection.
            get { return NetworkReachability.ReachableViaLocalAreaNetwork; }
        }

        public static void Quit()
        {
            // Unity ends the player here, but this stub logs and only sets Host.quitRequested,
            // which stops Host.RunFor; code after Quit keeps running.
            Debug.Log("Application.Quit");
            Host.quitRequested = true;
        }

        public static void OpenURL(string url)
        {
            // This only logs the address, while Unity hands it to the system to open.
            Debug.Log("Application.OpenURL " + url);
        }

        /// <summary>The renderer is missing: a blank placeholder PNG is written, under persistentDataPath for a relative name.</summary>
        public static void CaptureScreenshot(string filename)
        {
            string path = Path.Combine(persistentDataPath, filename);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            // The same fixed PNG bytes are written whatever the scene holds, unlike Unity, which
            // saves the rendered frame.
            File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg=="));
        }

        internal static void ClearHandlers()
        {
            logMessageReceived = null;
        }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            // As in Unity, the event is raised only for what is logged on the main thread.
            LogCallback handlers = logMessageReceived;
            if (handlers != null && Thread.CurrentThread.ManagedThreadId == Host.mainThread)
            {
                handlers(condition, stackTrace, type);
            }
        }
    }

    public static class Debug
    {
        /// <summary>Whether Debug.Log lines go to standard output.</summary>
        public static bool echo = true;

        static void Write(LogType type, object message, string stackTrace)
        {
            string text = message == null ? "Null" : message.ToString();
            if (echo)
            {
                Console.Out.WriteLine("[" + type.ToString().ToLower() + "] " + text);
            }
            Application.Raise(text, stackTrace, type);
        }

        public static void Log(object message)
        {
            Write(LogType.Log, message, "");
        }

        public static void LogWarning(object message)
        {
            Write(LogType.Warning, message, "");
        }

        public static void LogError(object message)
        {
            Write(LogType.Error, message, Environment.StackTrace);
        }

        public static void LogException(Exception e)
        {
            Write(LogType.Exception, e.GetType().Name + ": " + e.Message, e.StackTrace ?? "");
        }
    }

    /// <summary>Kept in a file, PlayerPrefs.json under persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> values;
        static string loadedFrom;

        static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
        }

        static Dictionary<string, JsonElement> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                }
                return values;
            }
        }

        static void Set(string key, object value)
        {
            Values[key] = JsonSerializer.SerializeToElement(value);
            // Each set writes the whole file at once, unlike Unity, which keeps changes in memory
            // until PlayerPrefs.Save or quit.
            Save();
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value);
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.Number ? v.GetInt32() : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return Values.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            Values.Clear();
            Save();
        }
    }

    /// <summary>Fetches over HTTP for real; Host.HostMap points a host the code names at this machine.</summary>
    public class WWW
    {
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;
        byte[] data = new byte[0];

        public string url;
        public string error;

        public WWW(string url)
        {
            this.url = url;
            task = Fetch(MapUrl(url));
        }

        internal static string MapUrl(string url)
        {
            Uri uri = new Uri(url);
            foreach (KeyValuePair<string, string> pair in Host.HostMap)
            {
                if (pair.Key == uri.Authority || pair.Key == uri.Host)
                {
                    return uri.Scheme + "://" + pair.Value + uri.PathAndQuery;
                }
            }
            return url;
        }

        async Task Fetch(string address)
        {
            try
            {
                HttpResponseMessage response = await http.GetAsync(address);
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode)
                {
                    error = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public bool isDone
        {
            get { return task.IsCompleted; }
        }

        public string text
        {
            get { return Encoding.UTF8.GetString(data); }
        }

        public Texture2D texture
        {
            // This gives a new empty texture named by the URL and ignores the downloaded bytes,
            // unlike Unity, which decodes them as an image.
            get { return new Texture2D { name = url }; }
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int min, int max)
        {
            return max <= min ? min : random.Next(min, max);
        }
    }

    public static class Mathf
    {
        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int Abs(int i)
        {
            return Math.Abs(i);
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        public static int Max(int a, int b)
        {
            return Math.Max(a, b);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f, MidpointRounding.ToEven);
        }
    }

    [Serializable]
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0, 0); }
        }
    }

    [Serializable]
    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y) : this(x, y, 0)
        {
        }

        public static Vector3 zero
        {
            get { return new Vector3(0, 0, 0); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1, 1, 1); }
        }

        public static Vector3 up
        {
            get { return new Vector3(0, 1, 0); }
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Math.Max(0, Math.Min(1, t));
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }
    }

    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;

        public static Quaternion Euler(float x, float y, float z)
        {
            // This keeps the three angles as given, with no w component, unlike Unity's Euler,
            // which builds a rotation quaternion from them.
            return new Quaternion { x = x, y = y, z = z };
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }
    }

    [Serializable]
    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a = 1f)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class AudioClip : Object
    {
        /// <summary>A blank placeholder clip plays for this many seconds.</summary>
        public float length = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public bool mute;
        float playingUntil = -1;

        public bool isPlaying
        {
            get { return playingUntil >= 0 && (loop || Host.Now < playingUntil); }
        }

        /// <summary>
        /// No sound is produced. Play only starts a timer on Host's clock, so isPlaying turns false
        /// clip.length seconds later, or stays true for a looping source until Stop.
        /// </summary>
        public void Play()
        {
            playingUntil = Host.Now + (clip == null ? 0 : clip.length);
        }

        public void Stop()
        {
            playingUntil = -1;
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>
        /// This does nothing here, unlike Unity, which sets the trigger parameter on the animator
        /// controller.
        /// </summary>
        public void SetTrigger(string name)
        {
        }

        public void Stop()
        {
        }
    }
}
