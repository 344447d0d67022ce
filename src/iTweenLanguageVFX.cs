/*
 * Scales the object up from zero, waits delayTime, shrinks it back to zero and then destroys its
 * GameObject. OnStart begins the chain. iTween calls OnComplete and OnEnd by name through the
 * oncomplete keys, so renaming either method breaks the sequence.
 */
using UnityEngine;
using UnityEngine.UI;

public class iTweenLanguageVFX : MonoBehaviour
{
    public float fromTime;
    public float toTime;
    public float delayTime;

    private Image image;
    private Image imageIcon
    {
        get
        {
            // The Image is looked up on first access and then cached.
            if (image == null)
                image = gameObject.GetComponent<Image>();

            return image;
        }
    }

    public void SetSprite(Sprite sprite)
    {
        imageIcon.sprite = sprite;
    }

    public void OnStart()
    {
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", Vector3.zero, "time", fromTime, "easetype", iTween.EaseType.easeOutBack, "oncomplete", "OnComplete"));
    }

    void OnComplete()
    {
        iTween.ScaleTo(gameObject, iTween.Hash("scale", Vector3.zero, "delay", delayTime, "time", toTime, "easetype", iTween.EaseType.easeOutQuad, "oncomplete", "OnEnd"));
    }

    void OnEnd()
    {
        Destroy(this.gameObject);
    }
}
