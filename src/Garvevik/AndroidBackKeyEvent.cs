using UnityEngine;

namespace Garvevik
{
	/// <summary>
	/// Calls its callback when the Android back key is pressed. Init replaces the callback; null
	/// means the key does nothing.
	/// </summary>
	public class AndroidBackKeyEvent : MonoBehaviour
	{
		public delegate void AndroidBackKeyCallback();

		AndroidBackKeyCallback callback;

		public void Init(AndroidBackKeyCallback c)
		{
			callback = c;
		}

		void Update()
		{
			if(Input.GetKeyDown(KeyCode.Escape) && callback != null){
				callback();
			}
		}
	}
}
