// Stand-in for Unity's immediate-mode GUI (GUI, GUISkin, GUIText): draws nothing; a button returns true once after the player taps its label.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		public static GUISkin skin { get; set; }
		public static Color color { get; set; } = Color.white;

		// Labels of the buttons drawn in the last OnGUI pass.
		public static List<string> Drawn = new List<string>();

		static string tapped;
		static bool tapKept;

		public static bool Button(Rect position, string text)
		{
			Drawn.Add(text);
			if (tapped != null && tapped == text) {
				tapped = null;
				return true;
			}
			return false;
		}

		// Texts of the labels drawn in the last OnGUI pass.
		public static List<string> Labels = new List<string>();

		public static void Label(Rect position, string text) { Labels.Add(text + color.AlphaNote); }

		// True if a button with that label was drawn in the last pass; that button returns true once in the next pass.
		public static bool Tap(string label)
		{
			if (!Drawn.Contains(label))
				return false;
			tapped = label;
			tapKept = true;
			return true;
		}

		// Before the OnGUI pass of a frame: a tap not taken in the pass after it expires.
		public static void BeginFrame()
		{
			Drawn.Clear();
			Labels.Clear();
			if (!tapKept)
				tapped = null;
			tapKept = false;
		}

		public static void Reset()
		{
			Drawn.Clear();
			Labels.Clear();
			tapped = null;
			tapKept = false;
			skin = null;
		}
	}

	public class GUISkin : ScriptableObject { }

	public class GUIText : Behaviour, IScreenText
	{
		public string text { get; set; }
		public string ScreenText { get { return text; } }
	}
}
