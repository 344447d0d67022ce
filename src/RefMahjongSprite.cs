/*
 * Looks sprites up by their own asset name in an inspector-filled list, returning the first match
 * or null, unlike RefSprite, which matches a separately stored key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class RefMahjongSprite : RefBaseSprite
{ 
    public List<Sprite> sprites;

    public override Sprite GetSprite(string name)
    {
        Sprite sprite = null;
        for (int i = 0; i < sprites.Count; i++)
        {
            if (sprites[i].name.Equals(name))
            {
                sprite = sprites[i];
                break;
            }
        }
        return sprite;
    }
}
