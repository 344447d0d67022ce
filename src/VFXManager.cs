/*
 * Spawns a language effect under the UI panel at another transform's position, sets its sprite
 * from the given type and starts it.
 */
using UnityEngine;

public class VFXManager
{
	public VFXManager() 
	{
	
	}

	public static void InstantiateLanguageVFX(Transform tf, int type)
	{

        GameObject go = ResourceManager.Instantiate("prefabs/vfx", "LanguageVFX");

		//必须在设置父级之前 Sprite才能显示
		go.transform.SetParent(GameManager.Instance.uiPanel, false);
		
		// The world position is copied after parenting, so the effect appears over tf.
		go.transform.position = tf.position;

		iTweenLanguageVFX vfx = go.GetComponent<iTweenLanguageVFX>();

		vfx.SetSprite(MahjongHelper.Instance.LanguageSpriteName(type));

		vfx.OnStart();

	}
}
