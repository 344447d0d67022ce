/*
 * Collects the CreateRoomGameToggleItemController children under this transform, numbers them in
 * child order, and passes selections as 1-based values to a single registered callback. Init must
 * run before ResetTogglesSelect or GetSelectIdx, because both read the list that Init builds.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

public class CreateRoomGameToggleController : MonoBehaviour {
    private List<CreateRoomGameToggleItemController> toggles;
    private UnityAction<int> selectCallback;

    public void Init() {
        toggles = new List<CreateRoomGameToggleItemController>();
        // idx counts only children that carry the item component, so other children leave no gap
        // in the numbering, and the first such child starts selected.
        int idx = 0;
        for(int i = 0;i < this.transform.childCount;i++) {
            Transform child = this.transform.GetChild(i);
            CreateRoomGameToggleItemController toggle = child.GetComponent<CreateRoomGameToggleItemController>();
            if(toggle != null) {
                toggle.Init(idx, idx == 0 ? true : false);
                toggle.RegisterSelectCallback(OnSelect);
                toggles.Add(toggle);
                idx++;
            }
        }
    }

    /// <summary>
    /// 当目标值超出可选项选择默认第一个
    /// </summary>
    public void ResetTogglesSelect(int idx) {
        // Indexes are 0-based here. For example, ResetTogglesSelect(5) with three toggles selects
        // index 0 and reports 1 to the callback.
        if(idx < 0 || idx >= toggles.Count) {
            idx = 0;
        }
        for(int i = 0; i < toggles.Count; i++) {
            toggles[i].ToggleSelect(i == idx);
        }
        OnSelect(idx);
    }

    public void RegisterSelectCallback(UnityAction<int> ua) {
        selectCallback = ua;
    }

    public int GetSelectIdx() {
        // If no toggle is on, index 0 is used, so the result is 1.
        int result = 0;
        for(int i = 0;i < toggles.Count;i++) {
            if(toggles[i].IsSelect) {
                result = i;
                break;
            }
        }
        // 数值规定为从1开始所以额外+1
        return result + 1;
    }

    private void OnSelect(int idx) {
        if(selectCallback != null) {
            selectCallback(idx + 1);
        }
    }
}
