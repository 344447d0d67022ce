/*
 * Drives one panel's tile display: the hand row, the separately held drawn tile, the meld groups,
 * and a tile that flies from the drawn zone to the discard desk. The panel index given to Init
 * changes behaviour: panel 0 wires the select callback into new tiles, and panels 1 and 2 adjust
 * the zone spacing. Hand tiles are addressed by list position and the drawn tile by the fixed
 * index 14, a convention that selection, interactability and the put-out callback share. Init must
 * run before any other call, because it creates the lists and caches the get-zone layout element.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class MahjongPanelController : MonoBehaviour {

	public Transform mahjongZone;
	public Transform getZone;
	public Transform put4Zone;
	public Transform put3Zone;
	public MahjongZoneController mahjongZoneController;
	public MahjongItemConfig mahjongStandConfig;
	public MahjongItemConfig mahjongDownConfig;
	public GameObject mahjongPutObj;

	/// <summary>
	/// Read when SelectMahjongItem is called twice with the same index, and given that index.
	/// </summary>
	private UnityAction<int> OnPutOutMahjongCallback;
	/// <summary>
	/// Its current value is handed to each tile when the tile is created, so it must be registered
	/// before tiles exist; registering again later does not reach tiles already made.
	/// </summary>
	private UnityAction<int> OnSelectItemCallback;

	/// <summary>
	/// Panel index: 0 wires the select callback into new tiles, and 1 and 2 switch the zone spacing
	/// by state type.
	/// </summary>
	private int idx;
	/// <summary>
	/// Currently selected index: -1 for none, a hand position, or 14 for the drawn tile.
	/// </summary>
	private int selectIdx;

	private List<MahjongItemController> mahjongItemControllers; 
	private List<MahjongPutItemController> mahjongPutItemControllers;

	private MahjongItemController getMahjongItem;
	/// <summary>
	/// Tile animated toward the desk; it is destroyed when its tween ends.
	/// </summary>
	private MahjongItemController outMahjongItem;
	/// <summary>
	/// Transform the flying tile moves toward, taken from the desk panel's last added item.
	/// </summary>
	private Transform outMahjongInDeskTF;

	private GameRoomPanelController mainView;
	private PutMahjongPanelController putMahjongPanelView;

	private MahjongItemConfig curConfig;
	private MahjongItemConfig curGetConfig;
	private LayoutElement getZoneLE;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void Init(int _idx,GameRoomPanelController _mainView,PutMahjongPanelController _putMahjongPanelView){
		idx = _idx;
		mainView = _mainView;
		putMahjongPanelView = _putMahjongPanelView;
		mahjongItemControllers = new List<MahjongItemController> ();
		mahjongPutItemControllers = new List<MahjongPutItemController> ();
		
		// Starts with no selection, so the first SelectMahjongItem call only highlights a tile.
		ClearSelect ();
		
		// SetGetConfig writes this element's preferred size, so Init must run before it.
		getZoneLE = getZone.GetComponent<LayoutElement> ();
	}
	
	/// <summary>
	/// Kept for new hand tiles made by AddMahjongItem and for the parameterless
	/// ResetMahjongItemsConfig; for panels 1 and 2 the zone spacing also follows the state type,
	/// and state types outside these branches leave the spacing as it is.
	/// </summary>
	public void SetConfig(MahjongItemConfig config){
		this.curConfig = config;

		if (curConfig.stateType == MahjongHelper.StateType.STAND_UNKNOW 
		    || curConfig.stateType== MahjongHelper.StateType.STAND) {
			if(idx == 2 || idx == 1){
				mahjongZoneController.setZoneType(MahjongZoneController.MahjongZoneType.LR_STEAND);
			}
		} else if (curConfig.stateType == MahjongHelper.StateType.DOWN_UNKNOW 
		    || curConfig.stateType== MahjongHelper.StateType.DONW) {
			if(idx == 2 || idx == 1){
				mahjongZoneController.setZoneType(MahjongZoneController.MahjongZoneType.LR_DOWN);
			}

		}

	}

	/// <summary>
	/// Sizes the drawn-tile zone to this config and keeps the config for the next
	/// AddGetMahjongItem.
	/// </summary>
	public void SetGetConfig(MahjongItemConfig config){
		this.curGetConfig = config;

		getZoneLE.preferredWidth = curGetConfig.preferredWidth;
		getZoneLE.preferredHeight = curGetConfig.preferredHeight;
	}

	public void RegisterPutOutMahjong(UnityAction<int> ua){
		OnPutOutMahjongCallback = ua;
	}

	public void RegisterSelectItem(UnityAction<int> ua){
		OnSelectItemCallback = ua;
	}

	/// <summary>
	/// Reuses existing tile controllers position by position instead of rebuilding. With 13
	/// controllers and 10 values, the first 10 are updated and deselected and the last 3 destroyed;
	/// with 10 controllers and 13 values, 3 tiles are added.
	/// </summary>
	public void ResetMahjongItems(List<MahjongData> mds){
		ClearSelect();

		int maxCount = Mathf.Max(mahjongItemControllers.Count,mds.Count);

		// Surplus controllers are collected first and removed after the loop, so the list is not
		// shrunk while it is being indexed.
		List<MahjongItemController> delItemControllers = new List<MahjongItemController>();

		for(int i=0;i<maxCount;i++){
			if(i<mds.Count){
				
				if(i<mahjongItemControllers.Count){
					mahjongItemControllers[i].SetMahjongItem(mds[i]);
					mahjongItemControllers[i].OnSelectAction(false);
				} else {
					AddMahjongItem(mds[i]);
				}
				
			} else{
				if(i<mahjongItemControllers.Count){
					delItemControllers.Add(mahjongItemControllers[i]);
				}
			}
		}

		for(int i=0;i<delItemControllers.Count;i++){
			mahjongItemControllers.Remove(delItemControllers[i]);
			delItemControllers[i].DelItem();
		}

		// A reset hand always ends with interactable states reverted and labels cleared.
		ClearMahjongItemsOperation();
	}

	public void ResetMahjongItemsConfig(){
		ResetMahjongItemsConfig (curConfig);
	}

	/// <summary>
	/// Only hand tiles receive the config; the drawn tile keeps its own.
	/// </summary>
	public void ResetMahjongItemsConfig(MahjongItemConfig config){
		for (int i = 0; i < mahjongItemControllers.Count; i++) {
			mahjongItemControllers [i].SetConfig (config);

		}
	}

	/// <summary>
	/// All tiles are disabled first, then each listed index is enabled again, with 14 meaning the
	/// drawn tile and any other value a hand position.
	/// </summary>
	public void SetMahjongItemsInteractableByIdx(List<int> datas){
		for (int i = 0; i < mahjongItemControllers.Count; i++) {
			mahjongItemControllers [i].OnInteractableBtn (false);
		}

		if (getMahjongItem != null) {
			getMahjongItem.OnInteractableBtn (false);
		}
		for (int i = 0; i < datas.Count; i++) {
			if (datas [i] == 14) {
				getMahjongItem.OnInteractableBtn (true);
			} else {
				mahjongItemControllers [datas [i]].OnInteractableBtn (true);
			}
		}

	}

	/// <summary>
	/// Reverts the interactable state and clears the label on each hand tile and on the drawn tile.
	/// </summary>
	public void ClearMahjongItemsOperation(){
		for (int i = 0; i < mahjongItemControllers.Count; i++) {
			mahjongItemControllers [i].OnRevertInteractableBtn ();
			mahjongItemControllers [i].SetLabel (MahjongItemController.MahjongItmeLabel.LABEL_NONE);
		}
		
		if (getMahjongItem != null) {
			getMahjongItem.OnRevertInteractableBtn ();
			getMahjongItem.SetLabel (MahjongItemController.MahjongItmeLabel.LABEL_NONE);
		}
	}

	/// <summary>
	/// Any previous drawn tile is destroyed first, and the new one gets index 14 so that selection
	/// can tell it apart from hand positions.
	/// </summary>
	public void AddGetMahjongItem(MahjongData md){
		ClearGetZoneItem ();

		getMahjongItem = MahjongHelper.IntantiateMahjongItem (getZone);
		getMahjongItem.Init (14, curGetConfig);
		getMahjongItem.SetMahjongItem (md);
		
		if (idx == 0) {
			getMahjongItem.OnEnableBtn (false);

			getMahjongItem.RegisterClickCallback (OnSelectItemCallback);
		}
	}

	public void ClearSelect(){
		selectIdx = -1;
	}

	public void SetMahjongAction(bool val){
		for (int i = 0; i < mahjongItemControllers.Count; i++) {
			mahjongItemControllers [i].OnEnableBtn (val);
		}
	}

	public void SetGetMahjongAction(bool val){
		if (getMahjongItem != null) {
			getMahjongItem.OnEnableBtn (val);
		}
	}

	/// <summary>
	/// Returns early when Init has not yet created the list.
	/// </summary>
	public void ClearItems(){
		if (mahjongItemControllers == null) {
			return;
		}
		
		for (int i = 0; i < mahjongItemControllers.Count; i++) {
			Destroy(mahjongItemControllers[i].gameObject);
		}
		mahjongItemControllers.Clear ();
	}

	/// <summary>
	/// Also hides both meld zones and put4Zone's parent; SetPutMahjongItem activates them again
	/// when a new group is created.
	/// </summary>
	public void ClearPutItems(){
		if (mahjongPutItemControllers == null) {
			return;
		}
		
		for (int i = 0; i < mahjongPutItemControllers.Count; i++) {
			Destroy(mahjongPutItemControllers[i].gameObject);
		}
		mahjongPutItemControllers.Clear ();

		put3Zone.gameObject.SetActive (false);
		put4Zone.gameObject.SetActive (false);
		put4Zone.parent.gameObject.SetActive (false);
	}

	/// <summary>
	/// The field is nulled even when empty, so later null checks see no drawn tile.
	/// </summary>
	public void ClearGetZoneItem(){
		if (getMahjongItem != null) {
			Destroy(getMahjongItem.gameObject);
		}
		getMahjongItem = null;
	}

	public void ClearOutMahjongItem(){
		if (outMahjongItem != null) {
			Destroy(outMahjongItem.gameObject);
		}
		outMahjongItem = null;
	}

	public void ClearPutInDesktopItems(){
		putMahjongPanelView.ClearItems ();
	}

	/// <summary>
	/// Creates the flying tile under this panel with the desk config and places it at the drawn
	/// zone, outside layout, aiming at the desk panel's last item, which must exist. iTween then
	/// drives a 0.3 s value from 0 to 1, calling UpdateMoveOutMahjongInDesk by name on this object
	/// each step and OnMoveOutMahjongInDeskEnd at the end.
	/// </summary>
	public void MoveOutMahjong(MahjongData md){
		MahjongItemConfig config = putMahjongPanelView.itemConfig;
		outMahjongItem = MahjongHelper.IntantiateMahjongItem (transform);
		outMahjongItem.Init (0, config);
		outMahjongItem.SetMahjongItem (md);
		outMahjongItem.OnEnableBtn (false);
		outMahjongItem.OnIgnoreLayout (true);

		outMahjongItem.transform.position = getZone.position;
		outMahjongInDeskTF = putMahjongPanelView.lastTF;

		Hashtable hashtable = new Hashtable ();
		hashtable.Add ("from", 0f);
		hashtable.Add ("to",1f);
		hashtable.Add ("onupdate","UpdateMoveOutMahjongInDesk");
		hashtable.Add ("onupdatetarget",gameObject);
		hashtable.Add ("time",0.3f);
		hashtable.Add ("oncomplete", "OnMoveOutMahjongInDeskEnd");
		hashtable.Add ("oncompletetarget", gameObject);
		iTween.ValueTo (outMahjongItem.gameObject,hashtable);
	}
	
	/// <summary>
	/// Completes a pending fly-out at once: the flying tile is destroyed and the desk's last tile
	/// shows its icon.
	/// </summary>
	public void ClearLastMoveOutMahjong(){
		OnMoveOutMahjongInDeskEnd ();
	}

	/// <summary>
	/// Retargets the existing flying tile to tf with a shorter 0.2 s tween; outMahjongItem must
	/// already exist.
	/// </summary>
	public void MoveOutMahjonginDesk(Transform tf){
		outMahjongInDeskTF = tf;

		Hashtable hashtable = new Hashtable ();
		hashtable.Add ("from", 0f);
		hashtable.Add ("to",1f);
		hashtable.Add ("onupdate","UpdateMoveOutMahjongInDesk");
		hashtable.Add ("onupdatetarget",gameObject);
		hashtable.Add ("time",0.2f);
		hashtable.Add ("oncomplete", "OnMoveOutMahjongInDeskEnd");
		hashtable.Add ("oncompletetarget", gameObject);
		iTween.ValueTo (outMahjongItem.gameObject,hashtable);
	}

	/// <summary>
	/// Every group type except PENG and NONE, CHI included, goes to put4Zone, while PENG and NONE
	/// go to put3Zone. A group matching an existing one by type and ordered values is updated in
	/// place, and a new group activates its zone and that zone's parent.
	/// </summary>
	public void SetPutMahjongItem(MahjongPutData mahjongPutData){
		bool isPut4 = (mahjongPutData.putType != MahjongHelper.PutType.NONE && 
		               mahjongPutData.putType != MahjongHelper.PutType.PENG);

		MahjongPutItemController mahjongPutItemController = FindMahjongPut (mahjongPutData);
		if (mahjongPutItemController == null) {
			Transform putZone = isPut4 ? put4Zone : put3Zone;
			mahjongPutItemController = InstantiateMahjongPut(putZone);
			mahjongPutItemControllers.Add(mahjongPutItemController);
			if(mahjongPutItemControllers.Count>0){
				if(!putZone.parent.gameObject.activeInHierarchy){
					putZone.parent.gameObject.SetActive(true);
				}
				if(!putZone.gameObject.activeInHierarchy){
					putZone.gameObject.SetActive(true);
				}
			}
		}

		mahjongPutItemController.SetInfo (mahjongPutData);
	}

	/// <summary>
	/// Disables every tile, then re-enables those whose value is listed and clears their label;
	/// values are matched, not positions.
	/// </summary>
	public void SetLiangKouAction(List<int> kouVals){
		if (getMahjongItem != null) {
			getMahjongItem.OnInteractableBtn (false);
		}
		
		for (int i = 0; i < mahjongItemControllers.Count; i++) {
			mahjongItemControllers [i].OnInteractableBtn (false);
		}
		
		for (int i = 0; i < kouVals.Count; i++) {
			SetMahjongItemLabel(kouVals[i],MahjongItemController.MahjongItmeLabel.LABEL_NONE);
		}
	}

	/// <summary>
	/// Works like SetLiangKouAction, but marks the matching tiles with the ting label.
	/// </summary>
	public void SetLiangTingAction(List<int> tingVals){
		if (getMahjongItem != null) {
			getMahjongItem.OnInteractableBtn (false);
		}
		
		for (int i = 0; i < mahjongItemControllers.Count; i++) {
			mahjongItemControllers [i].OnInteractableBtn (false);
		}

		for (int i = 0; i < tingVals.Count; i++) {
			SetMahjongItemLabel(tingVals[i],MahjongItemController.MahjongItmeLabel.LABEL_TING);
		}
	}

	/// <summary>
	/// Every tile holding dataVal is labelled and enabled, so duplicates of one value and the drawn
	/// tile are all affected.
	/// </summary>
	public void SetMahjongItemLabel(int dataVal,MahjongItemController.MahjongItmeLabel labelVal){
		for (int i = 0; i < mahjongItemControllers.Count; i++) {
			if(mahjongItemControllers[i].EqualsDataVal(dataVal)){
				mahjongItemControllers[i].SetLabel(labelVal);
				mahjongItemControllers[i].OnInteractableBtn(true);
			}
		}
		
		if (getMahjongItem != null && getMahjongItem.EqualsDataVal (dataVal)) {
			getMahjongItem.SetLabel (labelVal);
			getMahjongItem.OnInteractableBtn (true);
		}
	}

	/// <summary>
	/// The label is shown on each tile whose value is in the list and hidden on all others, so an
	/// empty list hides it everywhere.
	/// </summary>
	public void SetMahjongItemDianPaoLabel(List<int> mahjongVals){
		for (int i = 0; i < mahjongItemControllers.Count; i++) {
			bool isContains = false;
			for(int j=0;j<mahjongVals.Count;j++){
				if(mahjongItemControllers[i].EqualsDataVal(mahjongVals[j])){
					isContains = true;
					break;
				}
			}

			mahjongItemControllers[i].OnEnableDianPaoLable(isContains);

		}
		
		if (getMahjongItem != null) {
			bool isContains = false;
			for(int j=0;j<mahjongVals.Count;j++){
				if(getMahjongItem.EqualsDataVal(mahjongVals[j])){
					isContains = true;
					break;
				}
			}
			
			getMahjongItem.OnEnableDianPaoLable(isContains);
		}
	}

	/// <summary>
	/// Parenting with worldPositionStays false keeps the prefab's local layout under the zone.
	/// </summary>
	private MahjongPutItemController InstantiateMahjongPut(Transform parent){
		GameObject putObj = GameObject.Instantiate (mahjongPutObj);
		putObj.transform.SetParent (parent,false);
		putObj.SetActive (true);

		return putObj.GetComponent<MahjongPutItemController> ();
	}
	
	/// <summary>
	/// Returns null when no existing group matches by DataEquals.
	/// </summary>
	private MahjongPutItemController FindMahjongPut(MahjongPutData mahjongPutData){
		MahjongPutItemController mahjongPutItemController = null;
		for (int i = 0; i < mahjongPutItemControllers.Count; i++) {
			MahjongPutData tmpMPD = mahjongPutItemControllers[i].MPD;
			if(tmpMPD.DataEquals(mahjongPutData)){
				mahjongPutItemController = mahjongPutItemControllers[i];
				break;
			}
		}

		return mahjongPutItemController;
	}

	/// <summary>
	/// Gives the stand or down config for the state type and null for other types, setting the zone
	/// spacing for panels 1 and 2 the same way SetConfig does.
	/// </summary>
	private MahjongItemConfig GetMahjongItemConfig(MahjongHelper.StateType stateType){
		MahjongItemConfig config = null;
		if (stateType == MahjongHelper.StateType.STAND_UNKNOW || stateType == MahjongHelper.StateType.STAND) {
			if(idx == 2 || idx == 1){
				mahjongZoneController.setZoneType(MahjongZoneController.MahjongZoneType.LR_STEAND);
			}
			config = mahjongStandConfig;
		} else if (stateType == MahjongHelper.StateType.DOWN_UNKNOW || stateType == MahjongHelper.StateType.DONW) {
			if(idx == 2 || idx == 1){
				mahjongZoneController.setZoneType(MahjongZoneController.MahjongZoneType.LR_DOWN);
			}
			config = mahjongDownConfig;
		}
		return config;
	}

	/// <summary>
	/// The index given to the tile is its list position at creation; ResetMahjongItems only removes
	/// from the end, so these indices stay equal to list positions.
	/// </summary>
	private void AddMahjongItem(MahjongData md){
		MahjongItemController mahjongItemController  = MahjongHelper.IntantiateMahjongItem (mahjongZone);
		mahjongItemController.Init (mahjongItemControllers.Count, curConfig);
		mahjongItemController.SetMahjongItem (md);
		if (idx == 0) {
			mahjongItemController.OnEnableBtn (false);

			mahjongItemController.RegisterClickCallback (OnSelectItemCallback);
		}

		mahjongItemControllers.Add (mahjongItemController);
	}

	/// <summary>
	/// The parameter hides the panel-index field here. The first call with an index highlights that
	/// tile alone (14 for the drawn tile); a repeat call with the same index hands it to the
	/// put-out callback and plays the click sound. For example, SelectMahjongItem(3) followed by
	/// SelectMahjongItem(3) invokes the callback with 3.
	/// </summary>
	public void SelectMahjongItem(int idx){
		if (selectIdx != idx) {
			selectIdx = idx;

			if(getMahjongItem!=null){
				getMahjongItem.OnSelectAction(selectIdx == 14);
			}

			for(int i=0;i<mahjongItemControllers.Count;i++){
				mahjongItemControllers[i].OnSelectAction(i == selectIdx);
			}
		} else {
			if(OnPutOutMahjongCallback!= null){
				// After ClearSelect, a call with -1 lands here and only plays the sound.
				if(selectIdx>=0){
					OnPutOutMahjongCallback(selectIdx);
				}
			}

			AudioManager.Instance.PlayUI_SFX("audio_card_click");
		}
	}
	
	public void SetSelectArrayMahjongAction(Dictionary<int,bool> vals){
		// The keys are copied first, and each key's flag is then applied.
		List<int> keys = new List<int> (vals.Keys);
		for (int i = 0; i < keys.Count; i++) {
			SetSelectMahjongAction (keys[i],vals[keys[i]]);
		}
	}
	
	public void SetSelectMahjongAction(int idx,bool val){
		// 14 addresses the drawn tile when one exists; hand indices out of range are ignored.
		if(getMahjongItem!=null && idx == 14){
			getMahjongItem.OnSelectAction(val);
			return;
		}
		
		if(idx>=0 && idx < mahjongItemControllers.Count){
			mahjongItemControllers[idx].OnSelectAction(val);
		}
	}

	/// <summary>
	/// Moves the tile from the drawn zone to this index's desk panel, growing it from zero to 2.2
	/// scale, and activates it on the first step.
	/// </summary>
	private void UpdateMoveOutMahjong(float val){
		if (!outMahjongItem.gameObject.activeSelf) {
			outMahjongItem.gameObject.SetActive(true);
		}
		outMahjongItem.transform.position = Vector3.Lerp (getZone.position, mainView.putMahjongPanelControllers [idx].transform.position, val);
		outMahjongItem.transform.localScale = Vector3.Lerp (Vector3.zero, Vector3.one*2.2f, val);
	}
	
	/// <summary>
	/// Chains a second leg toward the desk panel's last item.
	/// </summary>
	private void OnMoveOutMahjongEnd(){
		MoveOutMahjonginDesk (putMahjongPanelView.lastTF);
	}
	
	/// <summary>
	/// As val goes from 0 to 1, the tile moves from the desk panel to the target and shrinks from
	/// 2.2 to 1 scale; at 0.5 the scale is 1.6.
	/// </summary>
	private void UpdateMoveOutMahjongInDesk(float val){
		outMahjongItem.transform.position = Vector3.Lerp (mainView.putMahjongPanelControllers [idx].transform.position,outMahjongInDeskTF.position ,val);
		outMahjongItem.transform.localScale = Vector3.Lerp (Vector3.one*2.2f, Vector3.one, val);
	}
	
	/// <summary>
	/// Destroys the flying tile, then lets the desk panel show its last item's icon.
	/// </summary>
	private void OnMoveOutMahjongInDeskEnd(){
		ClearOutMahjongItem ();

		putMahjongPanelView.MoveInDeskEnd ();
	}
}
