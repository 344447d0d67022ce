/*
 * Popup that shows a hint in its serialized Text field and destroys its own game object when Del
 * is called.
 */
using UnityEngine;
using UnityEngine.UI;
using MJCommon;

public class PopupTextHintPanelController : MonoBehaviour
{
    [SerializeField]
    private Text desc;
    void Start()
    {

    }

    void Update()
    {

    }
    public void SetDesc(string val)
    {
        desc.text = val;
    }
    public void Del()
    {
        Destroy(this.gameObject);
    }

}
