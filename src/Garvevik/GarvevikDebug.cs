using UnityEngine;
using System.Collections.Generic;

namespace Garvevik
{
	/// <summary>
	/// The framework's log. Log, LogWarning and LogError go to Unity's console; the on-screen log
	/// settings are kept here, and while the on-screen log is on the last lines are kept too.
	/// It is also the component that GarvevikSystem adds by the name "Debug".
	/// </summary>
	public class Debug : MonoBehaviour, IInitializable
	{
		static bool logOnScreen;
		static int maxCapacity = 20;
		static float fontAlpha = 1.0f;
		static List<string> lines = new List<string>();

		public void Init()
		{
		}

		void OnGUI()
		{
			if(logOnScreen && lines.Count > 0){
				GUI.color = new Color(1f, 1f, 1f, fontAlpha);
				GUI.Label(new Rect(0, 0, Screen.width, Screen.height), string.Join("\n", lines));
				GUI.color = Color.white;
			}
		}

		public static void Log(string message)
		{
			UnityEngine.Debug.Log(message);
			Keep(message);
		}

		public static void LogWarning(string message)
		{
			UnityEngine.Debug.LogWarning(message);
			Keep(message);
		}

		public static void LogError(string message)
		{
			UnityEngine.Debug.LogError(message);
			Keep(message);
		}

		public static void SetDebugLogOnScreen(bool on)
		{
			logOnScreen = on;
		}

		public static bool GetDebugLogOnScreen()
		{
			return logOnScreen;
		}

		public static void SetLogOnScreenMaxCapacity(int capacity)
		{
			maxCapacity = capacity;
		}

		public static void SetLogOnScreenFontAlpha(float alpha)
		{
			fontAlpha = alpha;
		}

		public static void SetLogOnScreenClear()
		{
			lines.Clear();
		}

		static void Keep(string message)
		{
			if(!logOnScreen){
				return;
			}
			lines.Add(message);
			while(lines.Count > maxCapacity && lines.Count > 0){
				lines.RemoveAt(0);
			}
		}
	}
}
