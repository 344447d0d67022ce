/*
 * Drives one tile view. Init caches the Button, Image and LayoutElement, wires the click and
 * applies a MahjongItemConfig for size and sprite style; SetMahjongItem then picks the sprite
 * through MahjongHelper. Selecting lifts the first child to y 30 with an iTween named
 * "select_action", and deselecting lowers it to 0. Clicks reach the callback only while isEnable
 * is set, and disabling or blocking the button drops any selection. Init must come before every
 * other call because it sets the fields they use.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 麻将子对应的view
/// </summary>
public class MahjongItemController : MonoBehaviour {

	/// <summary>
	/// SetLabel maps these with an offset of one: LABEL_TING uses labelSprites[0] and LABEL_KOU
	/// uses labelSprites[1].
	/// </summary>
	public enum MahjongItmeLabel {
		LABEL_NONE,
		LABEL_TING,
		LABEL_KOU
	}

	[SerializeField]
	private MahjongHelper.StateType stateType;
	[SerializeField]
	private MahjongHelper.BearingType bearingType;
	[SerializeField]
	private Image labelIcon;
	[SerializeField]
	private Image labelDianPaoIcon;
	[SerializeField]
	private Sprite[] labelSprites;

	private int idx;
	private Image icon;
	private Button button;
	private LayoutElement layoutElement;
	private GameObject chlid;

	private UnityAction<int> clickCallback;

	private bool isSelect;
	private bool isEnable;

	private MahjongData md;

	public void Init(int _idx, MahjongItemConfig config) {
		idx = _idx;
		button = transform.GetComponentInChildren<Button>();
		// GetComponentInChildren also searches this object itself, so icon is the first Image
		// found here or below.
		icon = transform.GetComponentInChildren<Image>();
		layoutElement = gameObject.GetComponent<LayoutElement>();

		// This first child is what the select tween moves.
		chlid = transform.GetChild(0).gameObject;

		button.onClick.AddListener(onClick);

		SetConfig(config);

		isSelect = false;
		isEnable = false;
	}

	public void SetConfig(MahjongItemConfig config) {
		this.stateType = config.stateType;
		this.bearingType = config.bearingType;
		// Size goes to both the LayoutElement and the RectTransform so the item is sized whether
		// or not a layout group drives it.
		this.layoutElement.preferredWidth = config.preferredWidth;
		this.layoutElement.preferredHeight = config.preferredHeight;

		RectTransform rt = transform as RectTransform;
		rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, config.preferredWidth);
		rt.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, config.preferredHeight);
	}

	public void SetMahjongItem(MahjongData md) {
		this.md = md;

		// A KOU tile with a value stays visible but cannot be pressed, while a KOU tile of value 0
		// is switched to the unknown face-down style. That style change persists for later calls.
		if(md.State == MahjongData.MahjongItmeState.KOU) {
			if(md.DataVal > 0) {
				OnInteractableBtn(false);
			}

			if(md.DataVal == 0) {
				stateType = MahjongHelper.StateType.DOWN_UNKNOW;
			}
		}

		// Only DONW and STAND states show the tile face; other states pass an empty resource name.
		string resourceName = string.Empty;
		if(stateType == MahjongHelper.StateType.DONW || stateType == MahjongHelper.StateType.STAND) {
			resourceName = md.ResourceName;
		}

		icon.sprite = MahjongHelper.Instance.SpriteName(stateType, bearingType, resourceName);
	}

	public void RegisterClickCallback(UnityAction<int> ua) {
		clickCallback = ua;
	}

	public void OnEnableBtn(bool val) {
		// KOU tiles stay clickable whatever val is; a false val still clears a raised selection.
		this.isEnable = md.State == MahjongData.MahjongItmeState.KOU ? true : val;

		if(val == false && isSelect) {
			OnSelectAction(false);
		}
	}

	public void OnRevertInteractableBtn() {
		// Restores interactivity for every state except KOU.
		bool val = md.State == MahjongData.MahjongItmeState.KOU ? false : true;
		OnInteractableBtn(val);
	}

	public void OnInteractableBtn(bool val) {
		button.interactable = val;

		if(val == false && isSelect) {
			OnSelectAction(false);
		}
	}

	public void OnSelectAction(bool val) {

		// Returning early on an unchanged state keeps a repeated call from restarting the tween.
		if(isSelect == val) {
			return;
		}

		isSelect = val;

		float from = 0;
		float to = 0;
		if(val == true) {
			from = chlid.transform.localPosition.y;
			to = 30;
		} else {
			from = chlid.transform.localPosition.y;
			to = 0;
		}

		// The running tween is stopped first, and the new one starts from the current y, so
		// reversing mid-move continues smoothly over 0.1 seconds.
		iTween.StopByName(gameObject, "select_action");
		iTween.ValueTo(gameObject, iTween.Hash("name", "select_action", "from", from, "to", to, "onupdate", "UpdateSelectAction", "time", 0.1f));
	}

	public void DelItem() {
		Destroy(gameObject);
	}

	public void OnEnableIcon(bool val) {
		icon.enabled = val;
	}

	public void SetLabel(MahjongItmeLabel val) {
		if(val > MahjongItmeLabel.LABEL_NONE) {
			labelIcon.gameObject.SetActive(true);
			labelIcon.sprite = labelSprites[(int)val - 1];
		} else {
			labelIcon.gameObject.SetActive(false);
		}
	}

	public void OnEnableDianPaoLable(bool val) {
		labelDianPaoIcon.gameObject.SetActive(val);
	}

	public bool EqualsDataVal(int dataVal) {
		return this.md.DataVal == dataVal;
	}

	public void OnIgnoreLayout(bool val) {
		layoutElement.ignoreLayout = val;
	}

	/// <summary>
	/// iTween calls this by name through onupdate; only y is replaced.
	/// </summary>
	private void UpdateSelectAction(float val) {
		chlid.transform.localPosition = new Vector3(chlid.transform.localPosition.x,val, chlid.transform.localPosition.z);
	}

	/// <summary>
	/// idx is the index given to Init.
	/// </summary>
	private void onClick() {
		if(!isEnable) {
			return;
		}

		if(clickCallback != null) {
			clickCallback(idx);
		}
	}
}



/// <summary>
/// Serializable so it can be set in the inspector; Clone copies all four fields into a new object.
/// </summary>
[System.Serializable]
public class MahjongItemConfig {
	public float preferredWidth;
	public float preferredHeight;
	public MahjongHelper.StateType stateType;
	public MahjongHelper.BearingType bearingType;

	public MahjongItemConfig Clone() {
		return new MahjongItemConfig() {
			preferredWidth = this.preferredWidth,
			preferredHeight = this.preferredHeight,
			stateType = this.stateType,
			bearingType = this.bearingType
		};
	}
}
