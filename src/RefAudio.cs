/*
 * Holds clips assigned in the inspector and returns the first whose asset name equals the given
 * name, or null when none matches.
 */
using System;
using UnityEngine;

public class RefAudio : MonoBehaviour
{
    public AudioClip[] audios;
    void Start()
    {

    }

    void Update()
    {

    }

    public virtual AudioClip GetAudioClip(string name)
    {
        AudioClip clip = null;
        for (int i = 0; i < audios.Length; i++)
        {
            if (audios[i].name.Equals(name))
            {
                clip = audios[i];
                break;
            }
        }
        return clip;
    }
}
