using UnityEngine;

namespace Garvevik
{
	/// <summary>
	/// The framework's frame-rate display, which the sample scene adds: the frames counted over
	/// each second, drawn as an IMGUI label.
	/// </summary>
	public class FPSDisplay : MonoBehaviour
	{
		int frameCount = 0;
		float nextTime = 0;
		string text = string.Empty;

		void Start()
		{
			nextTime = Time.time + 1.0f;
		}

		void Update()
		{
			frameCount++;
			if(Time.time >= nextTime){
				text = frameCount + " FPS";
				frameCount = 0;
				nextTime++;
			}
		}

		void OnGUI()
		{
			GUI.Label(new Rect(0, Screen.height - 20, 100, 20), text);
		}
	}
}
