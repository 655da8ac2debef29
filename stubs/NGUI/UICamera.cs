// Stand-in for NGUI's UICamera: turns a tap on an object into NGUI's click events.
using System;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	// As NGUI's camera: only an object active in the hierarchy, with its collider (if any) and UIButton (if any) enabled,
	// gets the click. UIButton.current is its button while its onClick list and the OnClick messages run; a UIToggle flips.
	public static void Tap(GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return;
		Collider col = go.GetComponent<Collider>();
		if (col != null && !col.enabled) return;
		Collider2D col2 = go.GetComponent<Collider2D>();
		if (col2 != null && !col2.enabled) return;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return;

		UIButton prev = UIButton.current;
		UIButton.current = button;
		try
		{
			foreach (Component c in go.GetComponents<Component>())
			{
				if (c == null) continue;
				if (c == button) EventDelegate.Execute(button.onClick);
				else if (c is UIToggle) ((UIToggle)c).value = !((UIToggle)c).value;
				else
				{
					try { EventDelegate.Invoke(c, "OnClick"); }
					catch (Exception ex) { Host.Report("error: " + ex); }
				}
			}
		}
		finally { UIButton.current = prev; }
	}
}
