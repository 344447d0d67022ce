/*
 * Pops a UI object in by scaling it from zero to full size with an iTween, on Start unless
 * playInStart is off, and runs a registered callback when the tween finishes.
 */
using UnityEngine;
using UnityEngine.Events;

public class iTweenPopupScale : MonoBehaviour
{
	
	[SerializeField] private float delayTime;
	[SerializeField] private float time;
	[SerializeField] private iTween.EaseType easeType;
	private UnityAction endCallback;


    [SerializeField]
    private bool playInStart = true;

	public float DelayTime
	{
		get {
			return delayTime;
		}
		set {
			delayTime = value;
		}
	}

	public float Time {
		get {
			return time;
		}
	}

	public iTween.EaseType EaseType {
		get {
			return easeType;
		}
	}

	void Awake ()
	{
		// Starts at zero scale so nothing shows before the tween or during its delay.
		this.transform.localScale = Vector3.zero;
	}


	// Use this for initialization
	void Start ()
	{
        if(playInStart)
        {
            Play();
        }
	}

	public void RegisterEndCallback (UnityAction ua)
	{
		// Only one callback is kept; a later registration replaces it.
		endCallback = ua;
	}

    public void Play()
    {
        // iTween finds OnEnd by name when the tween completes, so that method's name must match
        // this string.
        iTween.ScaleTo(this.gameObject, iTween.Hash("scale", Vector3.one, "delay", this.delayTime, "time", this.time, "easetype", this.easeType, "oncomplete", "OnEnd"));
    }

    void OnEnd()
    {
        if (endCallback != null)
        {
            endCallback();
        }
    }
    	

}
