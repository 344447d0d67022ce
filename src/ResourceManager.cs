/*
 * Loads a prefab from Resources at path/name and instantiates it. A failed load is logged with the
 * missing path, and the result is still passed on to Instantiate.
 */
using UnityEngine;

public class ResourceManager
{
		public ResourceManager ()
		{
		}

		public static GameObject Instantiate(string path,string name){
				Object resource = Resources.Load (path+"/"+name);
				if(resource == null)
						Debug.Log(string.Format("not find [<color=red>{0}</color>]", path+"/"+name));
				return Instantiate(resource);
		}
		public static GameObject Instantiate(Object obj){
				return MonoBehaviour.Instantiate (obj) as GameObject;
		}
}
