/*
 * Wraps one UI Toggle, stores its position index, and forwards that index to a registered callback
 * whenever the toggle turns on. Init must run before IsSelect or ToggleSelect, because Init
 * fetches the Toggle component.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CreateRoomGameToggleItemController : MonoBehaviour {
    private Toggle toggle;
    private int idx;
    private UnityAction<int> selectCallback;

    public bool IsSelect {
        get {
            return toggle.isOn;
        }
    }

    public void Init(int idx, bool isSelect) {
        this.idx = idx;
        toggle = base.gameObject.GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(OnValueChange);
        ToggleSelect(isSelect);
    }

    public void RegisterSelectCallback(UnityAction<int> ua) {
        selectCallback = ua;
    }

    public void ToggleSelect(bool val) {
        toggle.isOn = val;
    }

    private void OnValueChange(bool val) {
        // Turning off is ignored, so only the item being selected reports its index.
        if(!val) {
            return;
        }
        if(selectCallback != null) {
            selectCallback(idx);
        }
    }
}
