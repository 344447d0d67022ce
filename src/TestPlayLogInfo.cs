/*
 * Clicking the attached button passes the logId set in the Inspector to
 * GameManager.SendLobbyReplayInfos.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestPlayLogInfo : MonoBehaviour
{
    [SerializeField]
    private string logId;
    private Button btn;

    private void Start()
    {
        btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(onClick);
    }

    private void Update()
    {

    }

    void onClick()
    {
        GameManager.Instance.SendLobbyReplayInfos(logId);
    }
}
