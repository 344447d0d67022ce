/*
 * Builds the create-room form: tabs pick a play type, each with its own rule panel, and two shared
 * toggle groups pick game count and max fan. Init wires tabs, rule panels and toggles, then
 * restores the last chosen play type from SettingManager and loads that type's saved toggle
 * states. Toggle callbacks write into the select fields. Switching tabs, closing or creating saves
 * the current tab's toggles back through SettingManager under a zero-based slot. OnClickCreate
 * packs the fields into a Hashtable for the registered callback.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

public class CreateRoomPanelController : MonoBehaviour {

    [SerializeField]
    private CreateRoomGameToggleController toggleGameCountType;

    [SerializeField]
    private CreateRoomGameToggleController toggleMaxFan;

    /// <summary>
    /// Tabs and rule panels are paired by index, so labelRules must be at least as long as
    /// labelBtns.
    /// </summary>
    [SerializeField]
    private CreateRoomLableController[] labelBtns;

    [SerializeField]
    private CreateRoomLabelRuleController[] labelRules;

    [SerializeField]
    private Button createBtn;

    [SerializeField]
    private Button closeBtn;

    /// <summary>
    /// Receives the packed room parameters; if unset, a create click only saves the toggles.
    /// </summary>
    private UnityAction<Hashtable> createCallback;

    // 选择游戏type
    private int selectGameTypeId;

    /// <summary>
    /// One-based play type: type n uses labelBtns[n-1], labelRules[n-1] and SettingManager slot
    /// n-1.
    /// </summary>
    private int selectPlayType;

    // select toggle params
    private int selectGameCountType;

    private int selectMaxFan;

    private int selectKaiGangFan;

    private int selectLiangPai;

    private int selectHuangZhuang;

    private int selectAddKan;

    private int selectAddPiao;

    private int selectLuckyZimo;

    private void Awake()
    {

    }

    private void Start()
    {

    }

    public void Init()
    {
        // Needs at least one game type; the first entry's id is the gameId sent on create.
        List<GameTypeDB.TypeInfo> gameTypes = GameTypeDB.Instance.gameTypes;
        selectGameTypeId = gameTypes[0].gameId;

        createBtn.onClick.AddListener(OnClickCreate);
        closeBtn.onClick.AddListener(OnClose);

        for (int i = 0; i < labelBtns.Length; i++)
        {
            // Copied into a local so each closure captures its own one-based type instead of the
            // shared loop variable.
            int type = i + 1;
            labelBtns[i].Init();
            labelBtns[i].RegisterOnButtonClick(() =>
                {
                    OnLabelClick(type);
                });

            labelRules[i].Init();
        }

        toggleGameCountType.Init();
        toggleMaxFan.Init();
        toggleGameCountType.RegisterSelectCallback(OnSelectGameCountType);
        toggleMaxFan.RegisterSelectCallback(OnSelectMaxFan);

        // InitLabelRules loads selectPlayType from the saved setting, so it must run before
        // OnSelectLabelRule reads it.
        InitLabelRules();
        OnSelectLabelRule(selectPlayType);
    }

    public void RegisterCreateCallback(UnityAction<Hashtable> ua)
    {
        createCallback = ua;
    }

    // 初始化玩法规则选项回调事件
    private void InitLabelRules()
    {
        #region 四川血战
        // Restores the last tab chosen, as stored by OnLabelClick.
        selectPlayType = SettingManager.Instance.CreateRoomSettingType;

        // Each rule panel maps its toggle indices to different fields, so index 1 sets addKan on
        // panel 0, kaiGangFan on panel 1 and huangZhuang on panel 2.
        labelRules[0].RegisterToogleCallbackByIdx(0, OnSelectAddPiao);
        labelRules[0].RegisterToogleCallbackByIdx(1, OnSelectAddKan);
        labelRules[0].RegisterToogleCallbackByIdx(2, OnSelectKaiGangFan);
        labelRules[0].RegisterToogleCallbackByIdx(3, OnSelectLiangPai);
        labelRules[0].RegisterToogleCallbackByIdx(4, OnSelectHuangZhuang);
        #endregion

        #region 庄家麻将
        labelRules[1].RegisterToogleCallbackByIdx(0, OnSelectAddPiao);
        labelRules[1].RegisterToogleCallbackByIdx(1, OnSelectKaiGangFan);
        labelRules[1].RegisterToogleCallbackByIdx(2, OnSelectLiangPai);
        labelRules[1].RegisterToogleCallbackByIdx(3, OnSelectHuangZhuang);
        #endregion

        #region 转转麻将
        labelRules[2].RegisterToogleCallbackByIdx(0, OnSelectAddPiao);
        labelRules[2].RegisterToogleCallbackByIdx(1, OnSelectHuangZhuang);
        labelRules[2].RegisterToogleCallbackByIdx(2, OnSelectLuckyZimo);
        #endregion
    }

    // 重置所有选择值
    private void ResetAllSelectVal()
    {
        // Gives every field 1 first, so options the active rule panel has no toggle for still have
        // a value to send, e.g. addKan while the third tab is shown.
        OnSelectGameCountType(1);
        OnSelectMaxFan(1);
        OnSelectKaiGangFan(1);
        OnSelectLiangPai(1);
        OnSelectHuangZhuang(1);
        OnSelectAddKan(1);
        OnSelectAddPiao(1);
        OnSelectLuckyZimo(1);
    }

    private void OnClickCreate()
    {
        // Saves first so the stored state for this tab matches what is sent.
        SaveToggleParamByIdx(selectPlayType - 1);

        if (createCallback != null)
        {
            Hashtable datas = new Hashtable();
            datas.Add("gameId", selectGameTypeId);

            datas.Add("type", selectPlayType);
            datas.Add("gameCountType", selectGameCountType);
            datas.Add("maxFan", selectMaxFan);
            // kaiGangFan is sent inverted: a toggle value of 2 goes out as 1, any other value as
            // 2.
            datas.Add("kaiGangFan", (selectKaiGangFan == 2) ? 1 : 2);
            datas.Add("liangPai", selectLiangPai);
            datas.Add("huangZhuang", selectHuangZhuang);
            // For SHU_KAN addKan is sent one higher, e.g. a toggle value of 1 goes out as 2.
            if (selectPlayType == RoomSettingData.SHU_KAN)
            {
                datas.Add("addKan", selectAddKan + 1);
            }
            else
            {
                datas.Add("addKan", selectAddKan);
            }

            datas.Add("addPiao", selectAddPiao);
            // Same shift for luckyZimo under MAI_MA: 1 is sent as 2.
            if (selectPlayType == RoomSettingData.MAI_MA)
            {
                datas.Add("luckyZimo", selectLuckyZimo + 1);
            }
            else
            {
                datas.Add("luckyZimo", selectLuckyZimo);
            }

            createCallback(datas);
        }
    }


    private void OnSelectGameCountType(int val)
    {
        selectGameCountType = val;
    }

    private void OnSelectMaxFan(int val)
    {
        selectMaxFan = val;
    }

    private void OnSelectKaiGangFan(int val)
    {
        selectKaiGangFan = val;
    }

    private void OnSelectLiangPai(int val)
    {
        selectLiangPai = val;
    }

    private void OnSelectHuangZhuang(int val)
    {
        selectHuangZhuang = val;
    }

    private void OnSelectAddKan(int val)
    {
        selectAddKan = val;
    }

    private void OnSelectAddPiao(int val)
    {
        selectAddPiao = val;
    }

    private void OnSelectLuckyZimo(int val)
    {
        selectLuckyZimo = val;
    }

    /// <summary>
    /// Shows only the tab and rule panel for the one-based val, resets all fields to 1, then loads
    /// that type's saved toggles. A val outside 1..Length leaves every tab unselected and every
    /// rule panel hidden, and loads nothing.
    /// </summary>
    private void OnSelectLabelRule(int val)
    {
        int idx = val - 1;
        for (int i = 0; i < labelBtns.Length; i++)
        {
            labelBtns[i].OnSelect((i == idx));
            labelRules[i].gameObject.SetActive((i == idx));
        }

        selectPlayType = val;
        ResetAllSelectVal();
        InitSelectToggles(selectPlayType);
    }

    private void OnLabelClick(int val)
    {
        // Saves the outgoing tab before switching, because OnSelectLabelRule resets every field.
        SaveToggleParamByIdx(selectPlayType - 1);

        SettingManager.Instance.CreateRoomSettingType = val;

        OnSelectLabelRule(val);
    }

    private void InitSelectToggles(int val)
    {
        int idx = val - 1;
        if (idx < 0 || idx >= labelRules.Length)
        {
            return;
        }

        // Saved layout is [gameCountType, maxFan, rule toggles...], as written by
        // SaveToggleParamByIdx; the list needs at least two entries or the indexing and GetRange
        // throw.
        List<int> selects = SettingManager.Instance.GetCreateRoomType(idx);

        // Stored values are one-based and toggle indices zero-based, e.g. a saved gameCountType of
        // 2 selects toggle 1.
        toggleGameCountType.ResetTogglesSelect(selects[0] - 1);
        toggleMaxFan.ResetTogglesSelect(selects[1] - 1);

        List<int> ruleToggles = new List<int>();
        ruleToggles.AddRange(selects.GetRange(2, selects.Count - 2));
        labelRules[idx].ResetTogglesSelect(ruleToggles);
    }

    /// <summary>
    /// Every slot receives the same current gameCountType and maxFan, since those fields are shared
    /// by all tabs.
    /// </summary>
    private void SaveToggleParams()
    {
        for (int i = 0; i < labelRules.Length; i++)
        {
            SaveToggleParamByIdx(i);
        }
    }

    /// <summary>
    /// An out-of-range idx, such as -1 when selectPlayType is 0, saves nothing.
    /// </summary>
    private void SaveToggleParamByIdx(int idx)
    {
        if (idx < 0 || idx >= labelRules.Length)
        {
            return;
        }

        List<int> toggles = new List<int>();
        // 局数
        toggles.Add(selectGameCountType);
        // 封顶番数
        toggles.Add(selectMaxFan);
        // 玩法规则
        toggles.AddRange(labelRules[idx].GetSelectToggles());

        SettingManager.Instance.SetCreateRoomType(idx, toggles);
    }

    private void OnClose()
    {
        // Saves the current tab so its toggles are restored the next time the panel opens.
        SaveToggleParamByIdx(selectPlayType - 1);

        Destroy(gameObject);
    }
}
