/*
 * Caches reference prefabs by name. The first request for a name instantiates it from prefabs/ref
 * through ResourceManager and stores its RefBaseSprite or RefAudio component, and later requests
 * return the stored one. Sprite and audio caches are separate. Instance returns the most recently
 * constructed RefManager, so one must be created before use.
 */
using System.Collections.Generic;
using UnityEngine;

public class RefManager
{
    private static RefManager self;
    Dictionary<string, RefBaseSprite> refSprites;
    Dictionary<string, RefAudio> refAudios;
    public RefManager()
    {
        self = this;
        refSprites = new Dictionary<string, RefBaseSprite>();
        refAudios = new Dictionary<string, RefAudio>();
    }
    public static RefManager Instance
    {
        get { return self; }
    }
    public RefBaseSprite GetRefSprite(string name)
    {
        RefBaseSprite refb = null;
        if (refSprites.ContainsKey(name))
        {
            refb = refSprites[name];
        }
        else
        {
            GameObject go = InstantiateRef(name);
            refb = go.GetComponent<RefBaseSprite>();
            refSprites.Add(name, refb);
        }
        return refb;
    }
    public RefAudio GetRefAudio(string name)
    {
        RefAudio refAudio = null;
        if (refAudios.ContainsKey(name))
        {
            refAudio = refAudios[name];
        }
        else
        {
            GameObject go = InstantiateRef(name);
            refAudio = go.GetComponent<RefAudio>();
            refAudios.Add(name, refAudio);
        }
        return refAudio;
    }
    public void ClearRef()
    {
        // Only the sprite cache is cleared and cached audio stays. The next sprite request
        // instantiates a new prefab copy, and ClearRef does not destroy the earlier copies.
        refSprites.Clear();
    }
    private GameObject InstantiateRef(string name)
    {
        return ResourceManager.Instantiate("prefabs/ref", name);
    }
}
