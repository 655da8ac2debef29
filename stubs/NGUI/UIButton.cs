// Stand-in for NGUI's buttons and inputs (UIButtonColor, UIButton, UIToggle, UIInput, EventDelegate): plain state, draws nothing.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Pressed, Disabled }

	public State state = State.Normal;
}

public class UIButton : UIButtonColor, IScreenText
{
	public static UIButton current;

	public List<EventDelegate> onClick = new List<EventDelegate>();
	bool buttonEnabled = true;

	// As NGUI: the button is enabled while its collider (if any) is enabled; setting it also sets the state.
	public bool isEnabled
	{
		get
		{
			if (!enabled || !buttonEnabled) return false;
			Collider col = GetComponent<Collider>();
			if (col != null) return col.enabled;
			Collider2D col2 = GetComponent<Collider2D>();
			if (col2 != null) return col2.enabled;
			return true;
		}
		set
		{
			Collider col = GetComponent<Collider>();
			Collider2D col2 = GetComponent<Collider2D>();
			if (col != null) col.enabled = value;
			else if (col2 != null) col2.enabled = value;
			buttonEnabled = value;
			state = value ? State.Normal : State.Disabled;
		}
	}

	public string ScreenText
	{
		get
		{
			bool on = isEnabled;
			string s = "button: " + (on ? "enabled" : "disabled");
			if (on && state != State.Normal) s += " (state " + state + ")";
			return s;
		}
	}
}

public class UIToggle : MonoBehaviour, IScreenText
{
	// As NGUI: the active sprite shows (alpha 1) while the toggle is on, hides (alpha 0) while off.
	public UIWidget activeSprite;
	bool isOn;

	public bool value
	{
		get { return isOn; }
		set { isOn = value; if (activeSprite != null) activeSprite.alpha = value ? 1f : 0f; }
	}

	public string ScreenText { get { return "toggle: " + (isOn ? "on" : "off"); } }
}

public class UIInput : MonoBehaviour, IScreenText
{
	public static UIInput current;

	public string defaultText = "";
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public UILabel label;
	string mValue = "";

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			if (label != null) label.text = value;
		}
	}

	public string text { get { return mValue; } }

	// The keyboard's Done key: runs onSubmit with current set.
	public void Submit()
	{
		UIInput prev = current;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = prev; }
	}

	public string ScreenText { get { return "input: " + (mValue.Length > 0 ? mValue : "(" + defaultText + ")"); } }
}

[Serializable]
public class EventDelegate
{
	public MonoBehaviour target;
	public string methodName;

	public EventDelegate() { }

	// Calls methodName (no arguments, any visibility) on target, or else on a component of target's object that has it.
	public void Execute()
	{
		if (target == null || string.IsNullOrEmpty(methodName)) return;
		if (Invoke(target, methodName)) return;
		foreach (Component c in target.gameObject.GetComponents<Component>())
			if (c != null && c != target && Invoke(c, methodName)) return;
	}

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
		{
			if (d == null) continue;
			try { d.Execute(); }
			catch (Exception ex) { Host.Report("error: " + ex); }
		}
	}

	internal static MethodInfo Find(Type type, string name)
	{
		for (Type t = type; t != null; t = t.BaseType)
		{
			MethodInfo m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			if (m != null) return m;
		}
		return null;
	}

	// Calls the method; an exception from it comes out unwrapped.
	internal static bool Invoke(object obj, string name)
	{
		MethodInfo m = Find(obj.GetType(), name);
		if (m == null) return false;
		try { m.Invoke(obj, null); }
		catch (TargetInvocationException ex) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw(); }
		return true;
	}
}
