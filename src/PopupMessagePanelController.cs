/*
 * Runs a message box with a title, a text and up to three buttons. Which buttons show depends on
 * the registered callbacks: with none, only close appears; otherwise ok and cancel each appear
 * only when their own callback is set. Each button runs its callback, if any, and then destroys
 * the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PopupMessagePanelController : MonoBehaviour
{
    [SerializeField] private Text titleText;
    [SerializeField] private Text messageText;
    [SerializeField] private iTweenBtnScale okBtn;
    [SerializeField] private iTweenBtnScale canelBtn;
    [SerializeField] private iTweenBtnScale closeBtn;
    private UnityAction onOkCallback;
    private UnityAction onCanelCallback;

    public void Init()
    {
        // Call once after creating the panel; each call adds another set of click listeners.
        closeBtn.onClick.AddListener(OnCloseClick);
        okBtn.onClick.AddListener(OnOkClick);

        closeBtn.SetSiblingOff();
        okBtn.SetSiblingOff();
        canelBtn.onClick.AddListener(OnCanelClick);
        UpdateButton();
    }

    public void RegisterOkCallback(UnityAction ua)
    {
        // Replaces any earlier ok callback; passing null hides the ok button again.
        onOkCallback = ua;

        UpdateButton();
    }

    public void RegisterCanelCallback(UnityAction ua)
    {
        onCanelCallback = ua;

        UpdateButton();
    }

    public void SetInfo(string title, string message)
    {
        this.titleText.text = title;
        this.messageText.text = message;
    }

    public void EnableClose(bool val)
    {
        this.closeBtn.gameObject.SetActive(val);
    }

    public void EnableCanel(bool val)
    {
        this.canelBtn.gameObject.SetActive(val);
    }

    public void Del()
    {
        Destroy(this.gameObject);
    }

    void UpdateButton()
    {
        // Close is the fallback shown only when neither callback is set, so the box can still be
        // dismissed.
        if (onOkCallback == null && onCanelCallback == null)
        {
            EnableClose(true);
        }
        else
        {
            EnableClose(false);
        }
        this.okBtn.gameObject.SetActive(onOkCallback != null ? true : false);

        EnableCanel(onCanelCallback != null ? true : false);
    }

    void OnCloseClick()
    {
        Del();
    }

    void OnOkClick()
    {
        if (onOkCallback != null)
        {
            onOkCallback();
        }

        Del();
    }

    void OnCanelClick()
    {
        if (onCanelCallback != null)
        {
            onCanelCallback();
        }

        Del();
    }
}
