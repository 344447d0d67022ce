/*
 * Runs a replay control bar with two toggle buttons, play/pause and speed. Init wires the clicks,
 * sets playing (1) and normal speed (1), and shows icons[1]. Each click flips its state, updates
 * the image, and then calls the registered callback; the speed callback receives the new speed, 1
 * or 2.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// 游戏房间回放控制器
/// </summary>
public class GameRoomReplayPanelController : MonoBehaviour {
	
	[SerializeField]
	private Sprite[] icons;
	[SerializeField]
	private Image playOrPuaseImage;
	[SerializeField]
	private Image playSpeedImage;
	[SerializeField]
	private iTweenBtnScale playOrPuaseBtn;
	[SerializeField]
	private iTweenBtnScale playSpeedBtn;
	
	private UnityAction onPlayOrPuaseCallback;
	private UnityAction<int> onPlaySpeedCallback;
	
	private int playState;
	private int playSpeed;
	
	public void Init() {
		
		playOrPuaseBtn.onClick.AddListener(OnClickPlayOrPuase);
		playSpeedBtn.onClick.AddListener(OnClickPlaySpeed);
		
		playOrPuaseBtn.SetSiblingOff();
		playSpeedBtn.SetSiblingOff();
		
		playState = 1; // 1播放,0停止
		playSpeed = 1; // 1正常速度,2两倍速度
		SetPlayState(playState);
	}
	
	public void RegisterPlayOrPuaseCallback(UnityAction ua) {
		onPlayOrPuaseCallback = ua;
	}
	public void RegisterPlaySpeedCallback(UnityAction<int> ua) {
		onPlaySpeedCallback = ua;
	}
	
	public void Del() {
		Destroy(gameObject);
	}
	
	private void SetPlayState(int val) {
		// The state value indexes icons directly, so icons needs entries 0 and 1.
		playOrPuaseImage.sprite = icons[val];
	}
	private void SetPlaySpeed(int val) {
		// Reads the playSpeed field, which OnClickPlaySpeed sets before calling. Speed 2 mirrors
		// the image by rotating it 180 degrees around Y, and speed 1 restores it.
		if (playSpeed == 1) {
			playSpeedImage.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
		if (playSpeed == 2) {
			playSpeedImage.transform.localRotation = Quaternion.Euler(Vector3.up * 180f);
		}
		
	}
	
	private void OnClickPlayOrPuase() {
		if (playState == 1) {
			playState = 0;
		} else {
			playState = 1;
		}
		SetPlayState(playState);
		
		if (onPlayOrPuaseCallback != null) {
			onPlayOrPuaseCallback();
		}
	}
	private void OnClickPlaySpeed() {
		if (playSpeed == 1) {
			playSpeed = 2;
		} else {
			playSpeed = 1;
		}
		SetPlaySpeed(playSpeed);
		
		if (onPlaySpeedCallback != null) {
			onPlaySpeedCallback(playSpeed);
		}
	}	
}
