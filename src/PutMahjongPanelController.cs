/*
 * Lays out discarded tiles in rows made from zonePrefab, starting a new row once the current one
 * would exceed maxCount. It also remembers the last tile so the flying animation can target it;
 * Init must run before tiles are added.
 */
using UnityEngine;
using System.Collections.Generic;

public class PutMahjongPanelController : MonoBehaviour {

	public GameObject zonePrefab;
	public MahjongItemConfig itemConfig;
	public bool isZoneFirstSibling;
	public bool isItemFirstSibling;
	public int maxCount;

	private List<GameObject> zones;
	private MahjongItemController lastItem;
	
	/// <summary>
	/// Needs at least one AddMahjongItem call, because it reads the last item.
	/// </summary>
	public Transform lastTF{
		get{return lastItem.transform;}
	}

	public void Init(){
		this.zones = new List<GameObject> ();
	}

	/// <summary>
	/// With maxCount 6, the seventh tile finds the row holding 6 children, so 6 + 1 &gt; 6 starts a
	/// new row. With enableIcon false, the icon stays hidden until MoveInDeskEnd.
	/// </summary>
	public void AddMahjongItem(MahjongData md,bool enableIcon){
		if (zones.Count == 0) {
			zones.Add(InstantiateZone());
		}
		Transform zone = getZone ();
		if (zone.childCount + 1 > maxCount) {
			zones.Add(InstantiateZone());
			zone = getZone();
		}

		MahjongItemController mahjongItemController = MahjongHelper.IntantiateMahjongItem (zone);
		if (isItemFirstSibling) {
			mahjongItemController.transform.SetAsFirstSibling();
		}
		mahjongItemController.Init (0, itemConfig);
		mahjongItemController.SetMahjongItem (md);
		mahjongItemController.OnEnableBtn (false);
		mahjongItemController.OnEnableIcon (enableIcon);
		
		this.lastItem = mahjongItemController;
	}

	public void MoveInDeskEnd(){
		if (lastItem != null) {
			lastItem.OnEnableIcon(true);
		}
	}

	public void DelLastPutMahjong(){
		if (lastItem != null) {
			Destroy(lastItem.gameObject);
		}
	}

	public void ClearItems(){
		for (int i = 0; i < zones.Count; i++) {
			Destroy(zones[i]);
		}
		zones.Clear ();
	}


	/// <summary>
	/// The newest row is always last in the list, even when it is placed first among its siblings.
	/// </summary>
	private Transform getZone(){
		return zones [zones.Count - 1].transform;
	}

	private GameObject InstantiateZone(){
		GameObject zoneObj = GameObject.Instantiate (zonePrefab);
		zoneObj.SetActive (true);
		zoneObj.transform.SetParent (transform, false);
		if (isZoneFirstSibling) {
			zoneObj.transform.SetAsFirstSibling();
		}

		return zoneObj;
	}

}
