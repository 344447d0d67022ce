/*
 * Shows the player's ID and room card count, and sends a card transfer request built from two
 * input fields. onSendClick parses the target ID and the count, sends a Package_Daili through
 * GameManager and disables every control. SetResult, called with a reply code, shows the message
 * and enables the controls again. FixedUpdate compares showRoomCard, the count last written to the
 * label, with GameManager's value and rebuilds the label only when the two differ.
 */
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine;

public class DaiLiPanelController : MonoBehaviour
{
    [SerializeField]
    private Text dailiId;
    [SerializeField]
    private Text dailiCardCount;
    [SerializeField]
    private Text resultDesc;
    [SerializeField]
    private InputField inputId;
    [SerializeField]
    private InputField inputCount;
    [SerializeField]
    private Button sendBtn;
    [SerializeField]
    private Button closeBtn;

    private int showRoomCard;

    private void FixedUpdate()
    {
        if (showRoomCard != GameManager.Instance.PlayerRoomCard)
        {
            SetRoomCard();
        }
    }

    public void Init(UnityAction ua)
    {
        sendBtn.onClick.AddListener(onSendClick);
        // The close button runs only the caller's callback, so closing the panel, for example
        // through Del, is left to the caller.
        closeBtn.onClick.AddListener(ua);

        SetInfo();
    }

    public void SetInfo()
    {
        dailiId.text = string.Format("代理ID：{0}", GameManager.Instance.PlayerID);
        SetRoomCard();
    }

    public void SetResult(int resultType)
    {
        string rd = string.Empty;

        // Codes 0 to 3 each map to a text. Any other code leaves rd empty, so an empty label and
        // popup are shown, but the controls are still enabled again.
        if (resultType == 0)
        {
            rd = "赠送成功";
        }
        else if (resultType == 1)
        {
            rd = "你没有该权限";
        }
        else if (resultType == 2)
        {
            rd = "赠送者ID不存在";
        }
        else if (resultType == 3)
        {
            rd = "你的房卡数量不足，无法赠送该数量";
        }

        resultDesc.text = rd;
        PopupManager.PopupMessagePanel("系统提示", rd);
        OnInteractable(true);
    }

    public void Del()
    {
        Destroy(gameObject);
    }

    private void SetRoomCard()
    {
        showRoomCard = GameManager.Instance.PlayerRoomCard;
        dailiCardCount.text = string.Format("房卡数：{0}", showRoomCard);
    }

    private void onSendClick()
    {
        // int.Parse throws on empty or non-numeric text. In that case nothing is sent and the
        // controls stay enabled.
        Package_Daili package = new Package_Daili();
        package.send.playerId = int.Parse(inputId.text);
        package.send.cardCount = int.Parse(inputCount.text);

        GameManager.Instance.Send(package);
        OnInteractable(false);
    }

    private void OnInteractable(bool val)
    {
        inputId.interactable = val;
        inputCount.interactable = val;
        sendBtn.interactable = val;
        closeBtn.interactable = val;
    }
}
