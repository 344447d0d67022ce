/*
 * Shows which seat's turn it is and counts a sprite number down once per real second.
 * SetCountdownClock starts a count, Update ticks it, and Init resets both.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 游戏房间倒计时类
/// </summary>
public class GameRoomTimerPanelController : MonoBehaviour {
	public SpriteNumberController spriteNumberController;
	
	public GameObject[] pointers;
	
	private int countdownClock;
	private float nowRealtime;
	
	void Update() {
		
		// countdownClock > 0是专门用于执行效果计数的属性
		if (countdownClock > 0 && Mathf.Abs(Time.realtimeSinceStartup - nowRealtime) >= 1) {
			// Adding 1 keeps ticks on whole seconds from the start, so after a 3-second stall
			// three frames tick in a row. A count of 5 shows 4 down to 0, then stops.
			spriteNumberController.SetNumber(countdownClock -= 1);
			nowRealtime ++;
		}
	}
	
	public void Init() {
		
		spriteNumberController.Init();
		NotPointer();
		
		countdownClock = 0;
		nowRealtime = 0;
	}
	
	public void SetPointer(int val) {
		
		for (var i = 0; i < pointers.Length; ++i) {
			if (i == val) {
				pointers[i].SetActive(true);
			} else {
				pointers[i].SetActive(false);
			}
		}
	}
	
	public void SetCountdownClock(int val) {
		// A value of 0 or less hides the number without changing the running count.
		if (val > 0) {
			countdownClock = val;
			nowRealtime = Time.realtimeSinceStartup;
			spriteNumberController.SetNumber(countdownClock);
		}
		spriteNumberController.gameObject.SetActive(val > 0);
	}
	
	public void NotPointer() {
		SetPointer(-1);
	}
	
}
