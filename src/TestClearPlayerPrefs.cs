/*
 * Clicking the attached button deletes every key stored in PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestClearPlayerPrefs : MonoBehaviour
{
    private Button btn;

    void Start()
    {
        btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(OnClick);
    }

    void Update()
    {

    }

    private void OnClick()
    {
        PlayerPrefs.DeleteAll();
    }
}
