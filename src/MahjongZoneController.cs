/*
 * Overlaps the tiles in a vertical column by setting negative spacing according to the zone type.
 */
using UnityEngine;
using UnityEngine.UI;

public class MahjongZoneController : MonoBehaviour {

	public enum MahjongZoneType { NONE, LR_STEAND, LR_DOWN}

	private VerticalLayoutGroup verticalLayoutGroup;

	void Awake () {
		verticalLayoutGroup = gameObject.GetComponent<VerticalLayoutGroup> ();
	}

	/// <summary>
	/// Standing tiles overlap by 28 units and laid-down tiles by 9; NONE leaves the spacing
	/// unchanged, and Awake must have run first.
	/// </summary>
	public void setZoneType(MahjongZoneType type){
		switch (type) {
		case MahjongZoneType.LR_STEAND:
			verticalLayoutGroup.spacing = -84.0f/3.0f;
			break;
		case MahjongZoneType.LR_DOWN:
			verticalLayoutGroup.spacing = -27.0f/3.0f;
			break;
		}
	}
}
