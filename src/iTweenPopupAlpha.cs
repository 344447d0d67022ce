using UnityEngine;

public class iTweenPopupAlpha : MonoBehaviour
{
	[SerializeField] private float targetAlpha;
	[SerializeField] private float time;
	[SerializeField] private iTween.EaseType easeType;

	// Use this for initialization
	void Start ()
	{
		// The alpha swings between its current value and targetAlpha with no end, because of
		// pingPong.
		iTween.FadeTo (this.gameObject, iTween.Hash ("time", this.time, "easetype", this.easeType, "looptype", iTween.LoopType.pingPong, "alpha", this.targetAlpha));	
	}
	
	// Update is called once per frame
	void Update ()
	{

	}


}
