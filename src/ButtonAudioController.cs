/*
 * Hooks the Button on the same object in Awake, so each click plays the UI sound effect
 * audio_button_click through AudioManager.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using MJProtocol;

public class ButtonAudioController : MonoBehaviour
{
    private Button btn;
    void Awake()
    {
        btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(OnClick);
    }
    void OnClick()
    {
        AudioManager.Instance.PlayUI_SFX("audio_button_click");
    }
}
