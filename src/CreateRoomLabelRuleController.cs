/*
 * Initializes a serialized array of toggle groups and moves selections between them and a list of
 * 1-based values, one value per group in array order.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class CreateRoomLabelRuleController : MonoBehaviour {

    [SerializeField]
    private CreateRoomGameToggleController[] toggles;
    public void Init() {
        for(int i = 0;i < toggles.Length;i++) {
            toggles[i].Init();
        }
    }

    public void RegisterToogleCallbackByIdx(int idx, UnityAction<int> ua) {
        if(idx < 0 || idx >= toggles.Length) {
            return;
        }
        toggles[idx].RegisterSelectCallback(ua);
    }

    public void ResetTogglesSelect(List<int> toggleVals) {
        // Values beyond the array length are skipped, and any group without a matching entry keeps
        // its current selection.
        for(int i = 0; i < toggleVals.Count; i++) {
            if(i < toggles.Length) {
                // 数据是从1开始，所以额外计算 - 1
                toggles[i].ResetTogglesSelect(toggleVals[i] - 1);
            }
        }
    }

    public List<int> GetSelectToggles() {
        List<int> toggleVals = new List<int>();
        for(int i = 0;i < toggles.Length;i++) {
            // Each entry is 1-based, because GetSelectIdx adds one.
            toggleVals.Add(toggles[i].GetSelectIdx());
        }
        return toggleVals;
    }
}
