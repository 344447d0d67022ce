/*
 * Clicking the attached button passes the roomId set in the Inspector to
 * GameManager.TestEnterRoomAgain.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestEnterRoom : MonoBehaviour
{
    [SerializeField]
    private int roomId;

    private Button btn;

    private void Start()
    {
        btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(onClick);
    }

    private void Update()
    {

    }

    private void onClick()
    {
        GameManager.Instance.TestEnterRoomAgain(roomId);
    }
}
