using System;
using System.Collections;
using UnityEngine;

namespace SolsaVex
{
	/// <summary>
	/// Saves the screen to a file under persistentDataPath at the end of the frame.
	/// </summary>
	public class ScreenShot : SingletonBehaviour<ScreenShot>
	{
		/// <summary>
		/// onStart runs just before the capture, onEnd a frame after it, when the file is written.
		/// </summary>
		public void Capture(string fileName, Action onStart, Action onEnd)
		{
			StartCoroutine(capture(fileName, onStart, onEnd));
		}

		IEnumerator capture(string fileName, Action onStart, Action onEnd)
		{
			yield return new WaitForEndOfFrame();
			if(onStart != null){
				onStart();
			}
			Application.CaptureScreenshot(fileName);
			yield return new WaitForEndOfFrame();
			if(onEnd != null){
				onEnd();
			}
		}
	}
}
