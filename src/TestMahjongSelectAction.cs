using UnityEngine;

/// <summary>
/// Holds a GameRoom reference and has no behaviour.
/// </summary>
public class TestMahjongSelectAction : MonoBehaviour
{
    private GameRoom gameRoom;

    // Use this for initialization
    void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}
}
