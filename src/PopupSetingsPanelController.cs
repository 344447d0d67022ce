/*
 * Settings popup with two toggle pairs, where index 1 means on and index 0 means off, for
 * background music and sound. Init subscribes only to each pair's index-1 toggle and then shows
 * the stored settings. A change is written to SettingManager only when it differs from the stored
 * value, so showing the initial selection saves nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using MJProtocol;
public class PopupSetingsPanelController : MonoBehaviour
{
    public Toggle[] bmgToggle;
    public Toggle[] soundToggle;
    public Button closeBtn;
    void Awake()
    {
        Init();
    }
    public void Init()
    {
        bmgToggle[1].onValueChanged.AddListener(SelectToggleBMG);
        soundToggle[1].onValueChanged.AddListener(SelectToggleSound);
        closeBtn.onClick.AddListener(OnCloseClick);
        int bgmIndex = SettingManager.Instance.BMG ? 1 : 0;
        int soundIndex = SettingManager.Instance.Sound ? 1 : 0;
        bmgToggle[bgmIndex].isOn = true;
        soundToggle[soundIndex].isOn = true;
    }
    void SelectToggleBMG(bool val)
    {
        if (bmgToggle[1].isOn != SettingManager.Instance.BMG)
        {
            SettingManager.Instance.SetBMG(bmgToggle[1].isOn);
        }

    }
    void SelectToggleSound(bool val)
    {
        if (soundToggle[1].isOn != SettingManager.Instance.Sound)
        {
            SettingManager.Instance.SetSound(soundToggle[1].isOn);
        }
    }
    void OnCloseClick()
    {
        Destroy(this.gameObject);
    }
}
