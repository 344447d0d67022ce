/*
 * Drives PlayerMahjongActionLog: Update calls its Update every frame, and each click writes one
 * game-start record with fixed test values.
 */
using UnityEngine.UI;
using UnityEngine;

public class TestWriteFile : MonoBehaviour
{
    private Button btn;

    void Start()
    {
        btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(onClick);
    }

    void Update()
    {
        PlayerMahjongActionLog.Instance.Update();
    }

    void onClick()
    {
        PlayerMahjongActionLog.Instance.WriteRecvGameStart(12346,1222,1,2,"test");
    }
}
