using UnityEngine;

/// <summary>
/// Base of the Garvevik framework singletons: Instance returns the component already in the scene
/// (or one added at run time); it never creates one.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {

	protected static T instance;

	public static T Instance {
		get {
			if(instance == null){
				instance = (T)FindObjectOfType(typeof(T));
				if(instance == null){
					UnityEngine.Debug.LogError(typeof(T).Name + "がセットアップされていません");
				}
			}
			return instance;
		}
	}
}
