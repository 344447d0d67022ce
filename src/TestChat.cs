/*
 * Start initialises the marquee view. Each click then adds one message picked at random from msgs,
 * and the int form of Random.Range excludes its upper bound.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestChat : MonoBehaviour
{
    public LobbyMarqueePanelController view;

    public string[] msgs;

    private Button btn;

    private void Start()
    {
        btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(OnClick);
        view.Init();
    }

    private void Update()
    {

    }

    private void OnClick()
    {
        view.AddDesc(msgs[Random.Range(0, msgs.Length)]);
    }
}
