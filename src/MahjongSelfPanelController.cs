using UnityEngine;

/// <summary>
/// Holds scene references only and has no behaviour.
/// </summary>
public class MahjongSelfPanelController : MonoBehaviour {

	public Transform mahjongPanel;
	public Transform mahjongPut4Panel;
	public Transform mahjongPut3Panel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
