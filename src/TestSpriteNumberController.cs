using UnityEngine;

/// <summary>
/// Shows whole seconds since startup on a sprite number each frame.
/// </summary>
public class TestSpriteNumberController : MonoBehaviour
{
    public SpriteNumberController controller;

    private void Awake()
    {
        controller.Init();
    }

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
        // The cast truncates, so the shown number changes once per second.
        controller.SetNumber((int)Time.realtimeSinceStartup);
	}
}
