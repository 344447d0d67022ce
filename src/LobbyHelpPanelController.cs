/*
 * Shows a help text popup whose scrolling stays off until the bottom panel's iTweenPopupScale end
 * callback fires; the close button destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class LobbyHelpPanelController : MonoBehaviour
{
    [SerializeField]
    private iTweenPopupScale bottomPanel;

    [SerializeField]
    private ScrollRect content;

    [SerializeField]
    private Button closeBtn;

    [SerializeField]
    private Text desc;

    private void Awake()
    {
        content.enabled = false;
        bottomPanel.RegisterEndCallback(OnEnableScroll);

        closeBtn.onClick.AddListener(Del);
    }

    public void SetDesc(string val)
    {
        desc.text = val;
    }

    private void Del()
    {
        Destroy(gameObject);
    }

    private void OnEnableScroll()
    {
        content.enabled = true;
    }
}
