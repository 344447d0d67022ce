/*
 * Fills a hint panel with one mahjong tile item per given value, each created under this transform
 * with its index and the shared mahjongItemConfig. SetLanguageIconSibling with true moves
 * languageZone after the tiles; with false, its position stays unchanged.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.Events;

public class GameHuHintPanelController : MonoBehaviour 
{
	[SerializeField]
	private MahjongItemConfig mahjongItemConfig;
	[SerializeField]
	private GameObject languageZone;
	[SerializeField]
	private Image languageIcon;

	public void Init()
	{
		
	}

	public void SetMahjongItems(List<MahjongData> mahjongVals)
	{
		for (int i = 0; i < mahjongVals.Count; i++) {
			MahjongItemController controller = MahjongHelper.IntantiateMahjongItem (transform);
			controller.Init (i, mahjongItemConfig);
			controller.SetMahjongItem (mahjongVals [i]);
		}
	}

	public void SetLanguageIconSibling(bool isLast)
	{
		if (isLast) {
			languageZone.transform.SetAsLastSibling ();
		}
	}

	public void Del()
	{
		Destroy (gameObject);
	}
}
