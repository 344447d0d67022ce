/*
 * Shows a player's chat bubble that grows in, stays up while messages arrive, then shrinks away
 * and destroys itself. Init sets the pivot for the seat, parents the bubble and queues the first
 * message; OnStart must follow it to show the text and start the grow tween. When that tween ends,
 * OnComplete starts a waitTime countdown, and each AddChat restarts it. FixedUpdate flushes queued
 * messages and, once the countdown passes, starts the shrink, whose end runs OnEnd, the registered
 * callback and Destroy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

public class GamePlayerChatPanelController : MonoBehaviour 
{
	[SerializeField]
	private Text chatText;
	[SerializeField]
	private float fromTime;
	[SerializeField]
	private float backTime;
	[SerializeField]
	private float waitTime;
	[SerializeField]
	private int maxCount;

	private UnityAction onEndCallback;
	private List<string> waitAddChats;
	private List<string> chats;
	private float endTime;
	private bool isComplete;

	void FixedUpdate()
	{
		// Nothing is flushed before the grow tween finishes or after the shrink starts; queued
		// chats wait until then.
		if (isComplete) {
			if (Time.realtimeSinceStartup >= endTime) {
				iTweenBack ();
				isComplete = false;
			}
			SetChat ();
		}
	}


	public void Init(int playerIndex,string chat,Transform parent)
	{
		chats = new List<string> ();
		waitAddChats = new List<string> ();

		RectTransform rect = (transform as RectTransform);
		// Seats 0, 1 and 2 each get their own pivot corner so the bubble grows from that side; any
		// other index keeps the prefab's pivot.
		switch (playerIndex) {
		case 0:
			rect.pivot = new Vector2 (0f, 0f);
			break;
		case 2:
			rect.pivot = new Vector2 (0f, 1f);
			break;
		case 1:
			rect.pivot = new Vector2 (1f, 1f);
			break;
		}


		rect.SetParent (parent, false);
		isComplete = false;
		AddChat (chat);
	}

	public void ResigerEndCallback(UnityAction ua)
	{
		onEndCallback = ua;
	}

	public void OnStart()
	{
		isComplete = false;
		SetChat ();
		iTweenFrom ();
	}


	public void AddChat(string val)
	{
		waitAddChats.Add (val);
		if (isComplete) {
			// The countdown is only extended while the bubble is fully shown, because messages
			// added earlier get their full waitTime when OnComplete runs.
			endTime = Time.realtimeSinceStartup + waitTime;
		}
	}

	private void iTweenFrom()
	{
		// iTween calls the oncomplete method by name on this GameObject, which is how OnComplete
		// and later OnEnd are run.
		Hashtable hash = iTween.Hash ("scale", Vector3.zero, 
			"time",fromTime,
			"easetype", iTween.EaseType.easeOutBack,
			"oncomplete", "OnComplete");
		iTween.ScaleFrom (gameObject, hash);
	}

	private void iTweenBack()
	{
		Hashtable hash = iTween.Hash ("scale", Vector3.zero, 
			"time",backTime,
			"easetype", iTween.EaseType.easeOutQuad,
			"oncomplete", "OnEnd");
		iTween.ScaleTo (gameObject, hash);
	}

	private void OnComplete()
	{
		isComplete = true;
		endTime = Time.realtimeSinceStartup + waitTime;
	}

	private void SetChat()
	{
		if (waitAddChats.Count == 0) {
			return;
		}

		chats.AddRange (waitAddChats);
		waitAddChats.Clear ();

		// Only the newest maxCount lines are kept: with maxCount 3 and 5 lines, the first 2 are
		// dropped.
		if (chats.Count > maxCount) {
			chats.RemoveRange (0, chats.Count - maxCount);
		}

		chatText.text = string.Empty;

		// Lines are joined with Environment.NewLine, with no break before the first line or after
		// the last.
		for (int i = 0; i < chats.Count; i++) {
			if (i > 0) {
				chatText.text += Environment.NewLine;
			}
			chatText.text += chats [i];
		}
	}

	private void OnEnd()
	{
		if (onEndCallback != null) {
			onEndCallback.Invoke ();
		}
		Destroy (gameObject);
	}
}
