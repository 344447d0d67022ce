/*
 * When the button is clicked, connects GameManager to the address shown in the dropdown caption,
 * logs that address, and then destroys this GameObject, so the connect button can be used only
 * once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TestConnect : MonoBehaviour
{
    [SerializeField]
    private Dropdown ip;
    [SerializeField]
    private Button connect;

    void Awake()
    {
        connect.onClick.AddListener(onClick);
    }

    void onClick()
    {
        GameManager.Instance.Connect(ip.captionText.text);
        TestLog.Log("connect: " + ip.captionText.text);

        Del();
    }

    void Del()
    {
        Destroy(gameObject);
    }

    void TestLogin(Hashtable val)
    {
        TestLog.Log("test login");
    }
}
