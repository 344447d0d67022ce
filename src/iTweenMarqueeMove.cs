using UnityEngine;

/// <summary>
/// Has no behaviour yet. Both callbacks are empty.
/// </summary>
public class iTweenMarqueeMove : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{

	}
	
	// Update is called once per frame
	void Update ()
	{

	}
}
