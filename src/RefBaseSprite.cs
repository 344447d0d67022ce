/*
 * Base for sprite lookup components. This default GetSprite finds nothing and returns null.
 */
using UnityEngine;

public class RefBaseSprite : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
    public virtual Sprite GetSprite(string name)
    {
        return null;

    }

}
