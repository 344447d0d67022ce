/*
 * Stores the most recently woken instance in the static self field, attaches OnClick to its
 * button, and sets step and playerTurn to zero in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class TestGameRoom : MonoBehaviour
{
    public static TestGameRoom self;

    public int count;

    private int step;
    private int playerTurn;

    private void Awake()
    {
        self = this;

        Button btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(OnClick);

        step = 0;
        playerTurn = 0;
    }

    private void Start()
    {

    }

    private void Update()
    {

    }

    private void OnClick()
    {
    }
}
