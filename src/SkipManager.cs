/*
 * Keeps data to be carried between screens, keyed by an integer such as SKIP_LOBBY_REPLAY_INFO. A
 * single lazily made SkipManager holds at most one SkipData per key; callers add it, later check
 * for it or fetch it, and remove it when done.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base for carried data; only subclasses set key.
/// </summary>
public class SkipData
{
    protected int key;

    public SkipData() { }

    public int Key
    {
        get
        {
            return key;
        }
    }
}

public class SkipData_LobbyReplayInfo : SkipData
{
    public string replayLogId;

    public SkipData_LobbyReplayInfo(int key)
    {
        this.key = key;
    }
}

public class SkipManager
{
    public const int SKIP_LOBBY_REPLAY_INFO = 1;

    static SkipManager self;
    Dictionary<int, SkipData> skipDatas;


    public SkipManager()
    {
        skipDatas = new Dictionary<int, SkipData>();
    }

    public static SkipManager Instance
    {
        get
        {
            if (self == null)
            {
                self = new SkipManager();
            }
            return self;
        }
    }

    public void Add(SkipData data)
    {
        // A second Add with the same key replaces the first instead of throwing.
        if (skipDatas.ContainsKey(data.Key))
        {
            skipDatas[data.Key] = data;
        }
        else
        {
            skipDatas.Add(data.Key, data);
        }
    }

    public void Remove(int key)
    {
        skipDatas.Remove(key);
    }

    public bool ContainsSkipKey(int key)
    {
        return skipDatas.ContainsKey(key);
    }

    public SkipData GetSkipData(int key)
    {
        // Returns null for an unknown key rather than throwing.
        SkipData data = null;
        if (ContainsSkipKey(key))
        {
            data = skipDatas[key];
        }

        return data;
    }
}
