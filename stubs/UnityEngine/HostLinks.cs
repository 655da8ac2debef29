// Stand-in for the Unity engine: the calls from the engine core into the other stand-ins (WWW, GUI, NGUI, DOTween, Phone).
using System.Collections.Generic;

namespace UnityEngine
{
	internal static class HostLinks
	{
		internal static void WaitPending() { WWW.WaitPending(); }
		internal static void TweenStep(float deltaTime) { DG.Tweening.DOTween.Step(deltaTime); }
		internal static void GUIBeginFrame() { GUI.BeginFrame(); }
		internal static void ResetAll()
		{
			DG.Tweening.DOTween.ResetAll();
			GUI.Reset();
			Phone.Reset();
		}
		internal static bool NguiTap(GameObject go) { UICamera.Tap(go); return true; }
		internal static bool GuiTap(string label) { return GUI.Tap(label); }
		internal static bool SetInput(GameObject go, string text)
		{
			UIInput input = go.GetComponent<UIInput>();
			if (input == null) return false;
			input.value = text;
			return true;
		}
		internal static List<string> GuiDrawn() { return GUI.Drawn; }
		internal static List<string> GuiLabels() { return GUI.Labels; }
	}
}
