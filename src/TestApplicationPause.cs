/*
 * Each click passes isPause to GameManager.TestApplicationPause. Start resets isPause to false,
 * which overrides any value serialized in the Inspector, so clicks pass false unless the field is
 * changed while the scene runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestApplicationPause : MonoBehaviour
{
    [SerializeField]
    private bool isPause;

    private Button btn;
    private int index;

    private void Start()
    {
        btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(OnClick);

        index = 0;
        isPause = false;
    }

    private void Update()
    {

    }

    private void OnClick()
    {
        GameManager.Instance.TestApplicationPause(isPause);
    }
}
