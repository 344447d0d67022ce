/*
 * Extends Button with a press animation. Pressing scales the button to config.scale.y and, unless
 * SetSiblingOff was called, moves it last among its siblings so it draws on top. Release or click
 * scales it back to config.scale.x, the click with its own time and ease. When that tween
 * completes, the original sibling index is restored. The settings come from
 * SettingManager.Instance.itweenBtnScaleConfig, read in Awake.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class iTweenBtnScale : Button
{
	private iTweenBtnScaleConfig config;
	private int siblingIndex;
	private bool isSibling = true;
	protected override void Awake()
	{
		base.Awake ();
		config = SettingManager.Instance.itweenBtnScaleConfig;
		// Captured once in Awake, so if the siblings are reordered later, release still returns
		// the button to this stored index.
		siblingIndex = transform.GetSiblingIndex ();
	}

	public override void OnPointerDown(PointerEventData eventData)
	{
		ScaleTo (config.scale.y, config.time, config.easeType);
		if (isSibling) {
			transform.SetAsLastSibling ();
		}
	}

	public override void OnPointerUp(PointerEventData eventData)
	{
		ScaleTo (config.scale.x, config.time, config.easeType, "ScaleToComplete");
	}

	public override void OnPointerClick(PointerEventData eventData)
	{
		ScaleTo (config.scale.x, config.clickTime, config.clickEaseType, "ScaleToComplete");
		// The base call raises onClick after the scale-back tween has started.
		base.OnPointerClick (eventData);
	}

	public void SetSiblingOff()
	{
		isSibling = false;
	}

	private void ScaleTo(float s, float t, iTween.EaseType easeType,string completecallback = null)
	{
		Hashtable hash = new Hashtable();
		// The scale is uniform: s 0.9 gives (0.9, 0.9, 0.9).
		hash.Add("scale", Vector3.one * s);
		hash.Add("time", t);
		hash.Add("easetype", easeType);
		// oncomplete is set only when a method name is given, and iTween calls that method by name
		// on this GameObject.
		if (!string.IsNullOrEmpty(completecallback)) {
			hash.Add("oncomplete", completecallback);
		}
		iTween.ScaleTo(gameObject, hash);
	}


	private void ScaleToComplete()
	{
		if (isSibling) {
			transform.SetSiblingIndex (siblingIndex);
		}
	}
}
