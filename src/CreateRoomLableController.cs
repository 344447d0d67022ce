/*
 * Drives one tab of the create-room panel; Init must run before RegisterOnButtonClick or OnSelect,
 * since both use the cached Button.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class CreateRoomLableController : MonoBehaviour
{
    [SerializeField]
    private Image icon;

    [SerializeField]
    private Text desc;

    [SerializeField]
    private Color[] textColor;

    private Button btn;

    public void Init()
    {
        btn = gameObject.GetComponent<Button>();
    }

    public void RegisterOnButtonClick(UnityAction ua)
    {
        btn.onClick.AddListener(ua);
    }

    public void OnSelect(bool val)
    {
        btn.interactable = !val;
        icon.SetNativeSize();

        // Index 1 colours the selected tab and 0 the others, so textColor needs two entries.
        int idx = val ? 1 : 0;
        desc.color = textColor[idx];
    }
}
