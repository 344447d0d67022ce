/*
 * Plays queued marquee messages one at a time. AddDesc queues text; FixedUpdate starts the next
 * message whenever none is playing, and Update scrolls it left at moveSpeed units per second until
 * it has moved a text-plus-panel width, then resets it. The panel hides and the end callback fires
 * only when the queue is empty after a message.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;

public class LobbyMarqueePanelController : MonoBehaviour
{
    [SerializeField]
    private GameObject panel;

    [SerializeField]
    private Text desc;

    [SerializeField]
    private float moveSpeed;

    private UnityAction onPlayEndCallback;

    private List<string> addDescs;

    private bool isPlay;

    public bool IsPlay
    {
        get { return isPlay; }
    }

    /// <summary>
    /// Must run before the first FixedUpdate, which reads addDescs.
    /// </summary>
    public void Init()
    {
        addDescs = new List<string>();

        isPlay = false;
    }

    private void Update()
    {
        if (isPlay)
        {
            UpdateMove();
        }
    }

    private void FixedUpdate()
    {
        if (!isPlay && addDescs.Count > 0)
        {
            isPlay = true;

            OnEnablePanel(true);
            SetDesc(addDescs[0]);
            addDescs.RemoveAt(0);
        }
    }

    public void AddDesc(string msg)
    {
        addDescs.Add(msg);
    }

    public void RegisterPlayEndCallback(UnityAction ua)
    {
        onPlayEndCallback = ua;
    }

    //设置文本信息
    private void SetDesc(string val)
    {
        desc.text = val;
    }

    //更新滚动字体
    private void UpdateMove()
    {
        RectTransform textRect = desc.transform as RectTransform;
        RectTransform panelRect = panel.transform as RectTransform;

        // e.g. a 300-wide text in a 500-wide panel scrolls 800 units before the message ends.
        float widht = textRect.rect.width + panelRect.rect.width;

        //如果运动超出偏移量则隐藏
        if (Mathf.Abs(textRect.anchoredPosition.x) >= widht)
        {
            isPlay = false;
            if (addDescs.Count == 0)
            {
                if (onPlayEndCallback != null)
                {
                    onPlayEndCallback();
                }

                OnEnablePanel(false);
            }

            // Resetting to zero readies the next message, which FixedUpdate starts because isPlay
            // is now false.
            textRect.anchoredPosition = Vector2.zero;
        }
        else
        {
            float offsetDelta = moveSpeed * Time.deltaTime;
            textRect.anchoredPosition = new Vector2(textRect.anchoredPosition.x - offsetDelta, textRect.anchoredPosition.y);
        }
    }

    //使能面板
    private void OnEnablePanel(bool val)
    {
        if (panel.gameObject.activeInHierarchy == val)
        {
            return;
        }

        panel.gameObject.SetActive(val);
    }
}
