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
        AudioClip ras = null;
        for (int i = 0; i < audios.Length; i++)
        {
            if (audios[i].name.Equals(name))
            {
                ras = audios[i];
                break;
            }
        }
        return ras;
    }
}
