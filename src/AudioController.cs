/*
 * Plays one clip on this object's AudioSource and, once a started clip has stopped, calls the
 * registered delete callback with itself and destroys its game object. Init must run before Play,
 * because Init is where the AudioSource is fetched.
 */
using MJCommon;
using UnityEngine;
using UnityEngine.Events;

public class AudioController : MonoBehaviour
{
    private AudioSource audioSource;
    private UnityAction<AudioController> delCallback;
    private bool isStart = false;
    void FixedUpdate()
    {
        // isStart keeps a source that was never played from being deleted. Stop also ends
        // playback, so a stopped controller is deleted on the next fixed step.
        if (isStart && audioSource != null && !audioSource.isPlaying)
        {
            Del();
            isStart = false;
        }
    }

    public void Init(AudioClip ac, bool isLoop)
    {
        if (audioSource == null)
        {
            audioSource = gameObject.GetComponent<AudioSource>();
        }
        audioSource.clip = ac;
        audioSource.loop = isLoop;
        isStart = false;
    }
    public void ReguisterDelCallback(UnityAction<AudioController> ua)
    {
        delCallback = ua;
    }
    public void Play()
    {
        audioSource.Play();
        isStart = true;
    }
    public void Stop()
    {
        audioSource.Stop();
    }
    public void Mute(bool val)
    {
        audioSource.mute = val;
    }
    void Del()
    {
        if (delCallback != null)
        {
            delCallback(this);
        }
        Destroy(this.gameObject);
    }
}
