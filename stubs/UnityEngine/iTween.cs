// Replacement of the iTween tween plug-in: a tween is a component on its target that moves the value from its start
// to its end over "time" after "delay" (each ease type runs as a straight line), reaches the end value, then sends its
// "oncomplete" by name; a new tween of the same kind on an object stops the running one, as iTween does.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only five ease types are declared here, while iTween also has others such as linear and
    /// spring.
    /// </summary>
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
        easeInCubic,
        easeOutBack,
        easeOutElastic
    }

    /// <summary>
    /// iTween's LoopType also has loop, which restarts from the start each cycle; here only none
    /// and pingPong exist, and Update runs any value but none as ping-pong.
    /// </summary>
    public enum LoopType
    {
        none,
        pingPong
    }

    string kind;
    string tweenName;
    Hashtable args;
    object from;
    object to;
    float time;
    float delay;
    float elapsed;
    bool looping;
    bool begun;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        // An odd argument count silently drops the last key here, whereas iTween logs an error and
        // returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "scale", target.transform.localScale, args["scale"]);
    }

    public static void ScaleFrom(GameObject target, Hashtable args)
    {
        Vector3 end = target.transform.localScale;
        target.transform.localScale = (Vector3)args["scale"];
        Launch(target, args, "scale", args["scale"], end);
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, "value", args["from"], args["to"]);
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        Graphic graphic = target.GetComponent<Graphic>();
        float start = graphic == null ? 1f : graphic.color.a;
        Launch(target, args, "fade", start, args["alpha"]);
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween.tweenName == name)
            {
                tween.Stop();
            }
        }
    }

    static void Launch(GameObject target, Hashtable args, string kind, object from, object to)
    {
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.kind == kind)
            {
                running.Stop();
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.tweenName = args["name"] as string;
        tween.from = from;
        tween.to = to;
        tween.time = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? System.Convert.ToSingle(args["delay"]) : 0f;
        tween.looping = args.ContainsKey("looptype") && (LoopType)args["looptype"] != LoopType.none;
    }

    void Stop()
    {
        kind = null;
        enabled = false;
        Destroy(this);
    }

    void Update()
    {
        if (kind == null)
        {
            return;
        }
        elapsed += Time.deltaTime;
        if (elapsed < delay)
        {
            return;
        }
        if (!begun)
        {
            begun = true;
            Send("onstart", null);
        }
        float t = time <= 0 ? 1f : System.Math.Min(1f, (elapsed - delay) / time);
        if (looping)
        {
            t = ((elapsed - delay) / System.Math.Max(time, 0.0001f)) % 2f;
            t = t > 1f ? 2f - t : t;
        }
        object value = Apply(t);
        Send("onupdate", value);
        if (t >= 1f && !looping)
        {
            kind = null;
            Send("oncomplete", args["oncompleteparams"]);
            Destroy(this);
        }
    }

    object Apply(float t)
    {
        if (from is Vector3 a && to is Vector3 b)
        {
            Vector3 v = Vector3.Lerp(a, b, t);
            if (kind == "scale")
            {
                transform.localScale = v;
            }
            return v;
        }
        float f = System.Convert.ToSingle(from);
        float value = f + (System.Convert.ToSingle(to) - f) * t;
        Graphic graphic = GetComponent<Graphic>();
        if (kind == "fade" && graphic != null)
        {
            Color c = graphic.color;
            graphic.color = new Color(c.r, c.g, c.b, value);
        }
        return value;
    }

    void Send(string key, object value)
    {
        string method = args[key] as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject target = args[key + "target"] as GameObject ?? gameObject;
        target.SendMessage(method, value);
    }
}
