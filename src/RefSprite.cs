/*
 * Maps inspector-entered names to sprites through a list of name/sprite pairs, and GetSprite
 * returns the sprite of the first entry whose name matches, or null. The key is the entry's name,
 * not the sprite asset's name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class RefSprite : RefBaseSprite
{
    [Serializable]
    public class RefSpriteData
    {
        public string name;
        public Sprite sprite;
    }

    public List<RefSpriteData> datas;

    public override Sprite GetSprite(string name)
    {
        Sprite sprite = null;
        for (int i = 0; i < datas.Count; i++)
        {
            if (datas[i].name.Equals(name))
            {
                sprite = datas[i].sprite;
                break;
            }
        }
        return sprite;
    }
}
