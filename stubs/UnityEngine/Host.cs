// Stand-in for the Unity player's host side: the driver that the Player program and the tests use (start, frames, input, screen text).
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	// A component that shows something (widgets, buttons): Host.Describe prints its text.
	public interface IScreenText { string ScreenText { get; } }

	public static class Host
	{
		static string root;
		// The folder that holds Assets/Client.
		public static string ProjectRoot
		{
			get
			{
				if (root == null) root = FindRoot(Directory.GetCurrentDirectory()) ?? FindRoot(AppContext.BaseDirectory) ?? Directory.GetCurrentDirectory();
				return root;
			}
		}
		static string FindRoot(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Client"))) return d.FullName;
			return null;
		}

		public static Action<string> Output;
		public static bool QuitRequested;
		public static string DataPath { get; private set; }
		public static void Report(string line) { if (Output != null) Output(line); }

		// Resets all engine state, then loads the first scene.
		public static void Start(string firstScene, string dataPath, bool development)
		{
			Runtime.Reset();
			Time.Reset();
			Random.Reset();
			Input.Reset();
			Screen.Reset();
			Application.Reset();
			Resources.Reset();
			QuitRequested = false;
			DataPath = Path.GetFullPath(dataPath);
			Directory.CreateDirectory(DataPath);
			Debug.isDebugBuild = development;
			PlayerPrefs.Load();
			DG.Tweening.DOTween.ResetAll();
			GUI.Reset();
			Phone.Reset();
			ResetGameStatics();
			Application.LoadLevel(firstScene);
			Runtime.CompleteLoads();
		}

		// A new launch is a new process: the game's static fields go back to the values they had
		// when the first launch began (collections are copied, so later changes don't reach them).
		static Dictionary<FieldInfo, object> initialStatics;
		static void ResetGameStatics()
		{
			if (initialStatics == null)
			{
				initialStatics = new Dictionary<FieldInfo, object>();
				Assembly game;
				try { game = Assembly.Load("Game"); } catch { return; }
				foreach (Type t in game.GetTypes())
				{
					if (t.ContainsGenericParameters) continue;
					System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(t.TypeHandle);
					foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (!f.IsLiteral && !f.IsInitOnly) initialStatics[f] = Copy(f.GetValue(null));
				}
				return;
			}
			foreach (KeyValuePair<FieldInfo, object> p in initialStatics) p.Key.SetValue(null, Copy(p.Value));
		}
		static object Copy(object v)
		{
			if (v is Array) return ((Array)v).Clone();
			if (v is System.Collections.IList || v is System.Collections.IDictionary)
			{
				object c = Activator.CreateInstance(v.GetType());
				if (v is System.Collections.IList) foreach (object o in (System.Collections.IList)v) ((System.Collections.IList)c).Add(o);
				else foreach (System.Collections.DictionaryEntry e in (System.Collections.IDictionary)v) ((System.Collections.IDictionary)c).Add(e.Key, e.Value);
				return c;
			}
			return v;
		}

		public static void Frame() { Runtime.Frame(); }
		// Frames for that much game time, 30 a second.
		public static void Wait(float seconds)
		{
			int n = Math.Max(1, (int)Math.Round(seconds * 30f));
			for (int i = 0; i < n && !QuitRequested; i++) Frame();
		}

		// An active object by path or name, or by the end of its path.
		public static GameObject FindActive(string nameOrPath)
		{
			GameObject go = GameObject.Find(nameOrPath);
			if (go != null) return go;
			foreach (GameObject g in Runtime.objects.ToArray())
				if (g.live && g.activeInHierarchy && PathOf(g).EndsWith("/" + nameOrPath)) return g;
			return null;
		}
		public static string PathOf(GameObject go)
		{
			string p = go.name;
			for (Transform t = go.transform.m_parent; t != null; t = t.m_parent) p = t.m_gameObject.name + "/" + p;
			return p;
		}

		public static bool Tap(string nameOrPath)
		{
			GameObject go = FindActive(nameOrPath);
			if (go != null) { UICamera.Tap(go); return true; }
			return GUI.Tap(nameOrPath);
		}
		public static void Touch(float x, float y) { Input.Enqueue(TouchPhase.Began, new Vector2(x, y)); }
		public static void Move(float x, float y) { Input.Enqueue(TouchPhase.Moved, new Vector2(x, y)); }
		public static void Release() { Input.Enqueue(TouchPhase.Ended, Vector2.zero); }
		public static void Back() { Input.PressBack(); }
		static UIInput InputOf(string nameOrPath)
		{
			GameObject go = FindActive(nameOrPath);
			return go == null ? null : go.GetComponent<UIInput>();
		}
		public static bool Type(string nameOrPath, string text)
		{
			UIInput input = InputOf(nameOrPath);
			if (input != null) input.value = text;
			return input != null;
		}
		public static bool Done(string nameOrPath)
		{
			UIInput input = InputOf(nameOrPath);
			if (input != null) input.Submit();
			return input != null;
		}

		// UnitySendMessage: the active object of that name; the method with the string argument, or with none.
		public static void SendMessage(string objectName, string method, string arg)
		{
			GameObject go = GameObject.Find(objectName);
			if (go == null) { Report("error: SendMessage: no object " + objectName); return; }
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null || m.destroyed) continue;
				if (Runtime.HasMethod(m, method, 1)) Runtime.Message(m, method, new object[] { arg });
				else if (Runtime.HasMethod(m, method, 0)) Runtime.Message(m, method);
			}
		}

		// Where an object shows on the screen: through the camera of its UI root (a camera on an ancestor or an ancestor's child), else Camera.main.
		public static bool ScreenPoint(string nameOrPath, out Vector2 p)
		{
			GameObject go = FindActive(nameOrPath);
			p = go == null ? Vector2.zero : ScreenPointOf(go);
			return go != null;
		}
		public static Vector2 ScreenPointOf(GameObject go)
		{
			Vector3 w = go.transform.position;
			BoxCollider2D b2 = go.GetComponent<BoxCollider2D>();
			if (b2 != null) w = go.transform.TransformPoint(b2.offset);
			BoxCollider b = go.GetComponent<BoxCollider>();
			if (b != null) w = go.transform.TransformPoint(b.center);
			Camera cam = CameraFor(go);
			return cam == null ? (Vector2)w : (Vector2)cam.WorldToScreenPoint(w);
		}
		static Camera CameraFor(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.m_parent)
			{
				Camera c = t.GetComponent<Camera>();
				if (c != null && c.isActiveAndEnabled) return c;
				foreach (Transform ch in t.children)
				{
					c = ch.GetComponent<Camera>();
					if (c != null && c.isActiveAndEnabled) return c;
				}
			}
			return Camera.main;
		}

		// The `screen` text: each active object's path, the texts it shows, and the screen position of its enabled collider; then IMGUI buttons.
		public static string Describe()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in Runtime.objects.ToArray())
				if (go.live && go.transform.m_parent == null && go.activeInHierarchy) DescribeTree(go, sb);
			// Runs of objects with the same path that show no text (e.g. map tiles) print once, with their count and positions.
			StringBuilder outText = new StringBuilder();
			string[] lines = sb.ToString().Split('\n');
			for (int i = 0; i < lines.Length - 1; )
			{
				string[] first = lines[i].Split(new[] { " @ " }, StringSplitOptions.None);
				int n = 1;
				while (lines[i].IndexOf(" | ") < 0 && i + n < lines.Length - 1 && lines[i + n].IndexOf(" | ") < 0
					&& lines[i + n].Split(new[] { " @ " }, StringSplitOptions.None)[0] == first[0]) n++;
				if (n == 1) outText.Append(lines[i]);
				else
				{
					outText.Append(first[0]).Append(" (x").Append(n).Append(')');
					for (int k = 0; k < n; k++)
					{
						string[] parts = lines[i + k].Split(new[] { " @ " }, StringSplitOptions.None);
						if (parts.Length > 1) outText.Append(k == 0 ? " @ " : " ").Append(parts[1]);
					}
				}
				outText.Append('\n');
				i += n;
			}
			foreach (string label in GUI.Labels) outText.Append("gui label: ").Append(label.Replace("\n", " / ")).Append('\n');
			foreach (string label in GUI.Drawn) outText.Append("gui button: ").Append(label).Append('\n');
			return outText.ToString();
		}
		static void DescribeTree(GameObject go, StringBuilder sb)
		{
			sb.Append(PathOf(go));
			bool collider = false;
			foreach (Component c in go.components)
			{
				if (c.destroyed) continue;
				IScreenText st = c as IScreenText;
				if (st != null && (!(c is Behaviour) || ((Behaviour)c).enabled))
				{
					string s = st.ScreenText;
					if (!string.IsNullOrEmpty(s)) sb.Append(" | ").Append(s.Replace("\n", "\\n"));
				}
				if ((c is BoxCollider2D && ((BoxCollider2D)c).enabled) || (c is BoxCollider && ((BoxCollider)c).enabled)) collider = true;
			}
			if (collider)
			{
				Vector2 p = ScreenPointOf(go);
				sb.Append(" @ ").Append(Math.Round(p.x).ToString(CultureInfo.InvariantCulture)).Append(',').Append(Math.Round(p.y).ToString(CultureInfo.InvariantCulture));
			}
			sb.Append('\n');
			foreach (Transform t in go.transform.children.ToArray())
				if (t.m_gameObject.m_active) DescribeTree(t.m_gameObject, sb);
		}
	}
}
