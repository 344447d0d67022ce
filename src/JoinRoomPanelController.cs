/*
 * Collects a room number typed on a digit keypad. Each key press fills the next hidden digit image
 * and appends the digit to numList; once every image is filled the number is joined automatically
 * and the keys are disabled. Reset and delete remove digits and re-enable the keys, and the join
 * button sends whatever digits are present.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class JoinRoomPanelController : MonoBehaviour {
    public Button[] numBtns;
    public Image[] numImages;
    public Button resetBtn;
    public Button delBtn;
    public Button joinBtn;
    public Button closeBtn;

    private UnityAction<int> joinRoomCallback;
    private UnityAction joinRoomRecviceCallback;

    private List<int> numList;//按键记录

    public void Init()
    {
        numList = new List<int>();

        for (int i = 0; i < numBtns.Length; i++)
        {
            // Button i yields i+1, which OnNumBtnClick reduces mod 10, so the tenth button enters
            // 0.
            int idx = i + 1;
            numBtns[i].onClick.AddListener(() =>
            {
                OnNumBtnClick(idx);
            });
        }

        resetBtn.onClick.AddListener(OnResetClick);
        delBtn.onClick.AddListener(OnDelClick);
        joinBtn.onClick.AddListener(OnJoinClick);
        closeBtn.onClick.AddListener(OnCloseClick);
    }

    //加入房间回调事件
    public void RegisterJoinRoomCallback(UnityAction<int> ua)
    {
        joinRoomCallback = ua;
    }

    //使能数字按钮
    public void OnEnableNumBtn(bool b)
    {
        for (int i = 0; i < numBtns.Length; i++)
        {
            numBtns[i].enabled = b;
        }
    }

    private void OnNumBtnClick(int idx)
    {
        int num = idx % 10;
        Debug.Log("JoinRoomPanelController: onNumBtnClick = " + num);

        SetNextNum(num);
        AutoJoinRoom();
    }

    /// <summary>
    /// Hides every digit and empties numList so a fresh full entry can auto-join again.
    /// </summary>
    private void OnResetClick()
    {
        for (int i = 0; i < numImages.Length; i++)
        {
            numImages[i].gameObject.SetActive(false);
        }
        numList.Clear();
        OnEnableNumBtn(true);
    }

    /// <summary>
    /// Scans from the last image backwards to hide the rightmost shown digit, then drops the
    /// matching last entry of numList.
    /// </summary>
    private void OnDelClick()
    {
        for (int i = 0; i < numImages.Length; i++)
        {
            int idx = numImages.Length - i - 1;
            if (numImages[idx].gameObject.activeSelf)
            {
                numImages[idx].sprite = null;
                numImages[idx].gameObject.SetActive(false);
                break;
            }
        }

        if (numList.Count > 0)
        {
            numList.RemoveAt(numList.Count - 1);
        }
        OnEnableNumBtn(true);
    }

    private void OnCloseClick()
    {
        Destroy(gameObject);
    }

    //加入房间
    private void OnJoinClick()
    {
        if (joinRoomCallback != null)
        {
            joinRoomCallback(CalcRoomNum());
        }
    }


    private void SetNextNum(int val)
    {
        for (int i = 0; i < numImages.Length; i++)
        {
            // Only the first hidden image takes the digit, so a press with all images shown
            // changes nothing.
            if (!numImages[i].gameObject.activeSelf)
            {
                RefMahjongSprite refMahJongSprite = RefManager.Instance.GetRefSprite("RefRoomNum") as RefMahjongSprite;
                numImages[i].sprite = refMahJongSprite.GetSprite("join_room_show_num_" + val);
                numImages[i].gameObject.SetActive(true);

                numList.Add(val);
                break;
            }
        }
    }

    //计算房间号
    private int CalcRoomNum()
    {
        int result = 0;
        for (int i = 0; i < numList.Count; i++)
        {
            int idx = numList.Count - i - 1;
            // The leftmost digit gets the highest power: [1,2,3] gives 100 + 20 + 3 = 123. A
            // leading 0 is lost, e.g. [0,5] gives 5, and an empty list gives 0.
            result += (int)Mathf.Pow(10f, idx) * numList[i];
        }

        return result;
    }

    //自动加入房间
    private void AutoJoinRoom()
    {
        // Joins and locks the keys only when every digit image holds a value.
        if (numImages.Length == numList.Count)
        {
            OnJoinClick();
            OnEnableNumBtn(false);
        }
    }
}
