using UnityEngine;

namespace SolsaVex
{
	/// <summary>
	/// One live component per type: Instance is the first one found, else a new object holding one.
	/// </summary>
	public class SingletonBehaviour<T> : SystemBehaviour where T : SingletonBehaviour<T>
	{
		static T instance;

		public static T Instance
		{
			get {
				// A destroyed component compares equal to null, so a new scene finds its own.
				if(instance == null){
					instance = FindObjectOfType<T>();
				}
				if(instance == null){
					// Made on an inactive object, so that its Awake already finds it here.
					var go = new GameObject(typeof(T).Name);
					go.SetActive(false);
					instance = go.AddComponent<T>();
					go.SetActive(true);
				}
				return instance;
			}
		}
	}
}
