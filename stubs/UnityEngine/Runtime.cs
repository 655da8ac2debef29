// Stand-in for the Unity engine: the frame loop, lifecycle messages, coroutines, Destroy, level loading and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int captureFramerate { get; set; }
		public static int frameCount { get; internal set; }
		internal static void Reset()
		{
			deltaTime = time = 0;
			fixedDeltaTime = 0.02f; captureFramerate = 0; frameCount = 0;
		}
		internal static void Advance()
		{
			// Each frame adds 1/30 s of game time, or 1/captureFramerate when that is set, however
			// much real time passed. So after 30 frames time is 1 whether they took a second or a
			// millisecond. Unity, by contrast, follows the real frame time when captureFramerate
			// is 0.
			deltaTime = captureFramerate > 0 ? 1f / captureFramerate : 1f / 30f;
			time += deltaTime;
			frameCount++;
		}
	}

	internal static class Runtime
	{
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<KeyValuePair<string, bool>> pendingLoads = new List<KeyValuePair<string, bool>>();
		internal static List<Animator> animators = new List<Animator>();

		internal static void Reset()
		{
			foreach (GameObject go in objects) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
			objects.Clear(); pendingDestroy.Clear(); coroutines.Clear(); pendingLoads.Clear(); animators.Clear();
			fixedTime = 0;
		}
		static float fixedTime;

		// ---- types by name ----
		static Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		internal static Type FindType(string name, Type baseType)
		{
			string key = baseType.FullName + ":" + name;
			Type found;
			if (typeCache.TryGetValue(key, out found)) return found;
			try { Assembly.Load("Game"); } catch { }
			List<Type> hits = new List<Type>();
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				string an = a.GetName().Name;
				if (an.StartsWith("System") || an.StartsWith("Microsoft") || an == "netstandard" || an == "mscorlib") continue;
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
					if (t != null && (t.FullName == name || t.Name == name) && baseType.IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition) hits.Add(t);
			}
			found = hits.Find(t => t.FullName == name) ?? hits.Find(t => typeof(MonoBehaviour).IsAssignableFrom(t)) ?? (hits.Count > 0 ? hits[0] : null);
			typeCache[key] = found;
			return found;
		}

		// ---- messages ----
		static Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo m;
			if (methodCache.TryGetValue(key, out m)) return m;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (mi.Name == name && mi.GetParameters().Length == argCount && !mi.IsGenericMethodDefinition) { m = mi; break; }
				if (m != null) break;
			}
			methodCache[key] = m;
			return m;
		}
		internal static bool HasMethod(Component c, string name, int argCount) { return FindMethod(c.GetType(), name, argCount) != null; }

		// Calls a message method by name (private too); args null = none. An exception is reported and swallowed.
		internal static object Message(MonoBehaviour c, string name, object[] args = null)
		{
			MethodInfo m = FindMethod(c.GetType(), name, args == null ? 0 : args.Length);
			if (m == null && args != null) { m = FindMethod(c.GetType(), name, 0); args = null; }
			if (m == null) return null;
			return Invoke(m, c, args);
		}
		internal static object Invoke(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { ReportException(e.InnerException ?? e); }
			catch (Exception e) { ReportException(e); }
			return null;
		}
		internal static void ReportException(Exception e) { Host.Report("error: " + e); }

		// ---- lifecycle ----
		internal static void AwakeComponent(MonoBehaviour m)
		{
			if (!m.awoken) { m.awoken = true; Message(m, "Awake"); }
			if (m.destroyed || m.m_gameObject == null || !m.m_gameObject.activeInHierarchy) return;
			if (m.m_enabled && !m.onEnableSent) { m.onEnableSent = true; Message(m, "OnEnable"); }
		}
		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || !(c is MonoBehaviour)) continue;
				AwakeComponent((MonoBehaviour)c);
				if (!go.activeInHierarchy || go.destroyed) return;
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.m_gameObject.m_active && !t.destroyed) Activate(t.m_gameObject);
		}
		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m == null || m.destroyed) continue;
				StopAllCoroutines(m);
				if (m.onEnableSent) { m.onEnableSent = false; Message(m, "OnDisable"); }
			}
			foreach (Transform t in go.transform.children.ToArray())
				if (t.m_gameObject.m_active) Deactivate(t.m_gameObject);
		}
		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour m = b as MonoBehaviour;
			if (m == null || !m.awoken || m.m_gameObject == null || !m.m_gameObject.live || !m.m_gameObject.activeInHierarchy) return;
			if (m.m_enabled && !m.onEnableSent) { m.onEnableSent = true; Message(m, "OnEnable"); }
			else if (!m.m_enabled && m.onEnableSent) { m.onEnableSent = false; Message(m, "OnDisable"); }
		}

		// Live, active, enabled behaviours, in creation order.
		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> r = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.live || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
				{
					MonoBehaviour m = c as MonoBehaviour;
					if (m != null && !m.destroyed && m.m_enabled) r.Add(m);
				}
			}
			return r;
		}
		static bool Runs(MonoBehaviour m) { return !m.destroyed && m.m_enabled && m.m_gameObject.live && m.m_gameObject.activeInHierarchy; }
		static void Send(List<MonoBehaviour> list, string name)
		{
			foreach (MonoBehaviour m in list) if (m.started && Runs(m)) Message(m, name);
		}

		internal static List<Object> FindAll(Type type)
		{
			List<Object> r = new List<Object>();
			foreach (GameObject go in objects.ToArray())
			{
				if (go.destroyed || go.template || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) { r.Add(go); continue; }
				foreach (Component c in go.components) if (!c.destroyed && type.IsInstanceOfType(c)) r.Add(c);
			}
			return r;
		}

		// ---- the frame ----
		internal static void Frame()
		{
			Time.Advance();
			WWW.WaitPending();
			Input.BeginFrame();
			foreach (MonoBehaviour m in Behaviours())
			{
				if (m.started || !m.awoken || !Runs(m)) continue;
				m.started = true;
				object r = Message(m, "Start");
				if (r is IEnumerator && !m.destroyed) StartCoroutine(m, (IEnumerator)r);
			}
			List<MonoBehaviour> list = Behaviours();
			// FixedUpdate runs once for each fixedDeltaTime of game time that has passed.
			for (; fixedTime + Time.fixedDeltaTime <= Time.time; fixedTime += Time.fixedDeltaTime) Send(list, "FixedUpdate");
			Send(list, "Update");
			StepCoroutines(false);
			DG.Tweening.DOTween.Step(Time.deltaTime);
			foreach (Animator a in animators.ToArray()) a.Step();
			Send(Behaviours(), "LateUpdate");
			GUI.BeginFrame();
			Send(Behaviours(), "OnGUI");
			StepCoroutines(true);
			DestroyPending();
			Application.WriteScreenshots();
			CompleteLoads();
			Input.EndFrame();
		}

		// ---- coroutines ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { owner = owner, routine = routine };
			if (routine == null) { c.done = true; return c; }
			coroutines.Add(c);
			Step(c);
			return c;
		}
		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine c in coroutines) if (c.owner == (object)owner) c.done = true;
		}
		static void Step(Coroutine c)
		{
			c.lastStep = Time.frameCount;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { ReportException(e); more = false; }
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			c.waitFor = y;
			if (y is WaitForSeconds) c.resumeAt = Time.time + ((WaitForSeconds)y).seconds;
			else if (y is IEnumerator) c.waitFor = StartCoroutine(c.owner, (IEnumerator)y);
		}
		static bool Ready(Coroutine c, bool endOfFrame)
		{
			object y = c.waitFor;
			if (y is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (y is Coroutine) return ((Coroutine)y).done;
			if (c.lastStep >= Time.frameCount) return false;
			if (y is WaitForSeconds) return Time.time >= c.resumeAt - 1e-5f;
			// Any yielded object with a bool isDone property holds the coroutine until that is
			// true. This covers WWW but also the game's own classes, unlike Unity, which waits
			// only on its own types such as WWW and AsyncOperation and resumes one frame later for
			// any other object.
			if (y != null)
			{
				PropertyInfo p = y.GetType().GetProperty("isDone");
				if (p != null && p.PropertyType == typeof(bool)) return (bool)p.GetValue(y);
			}
			return true;
		}
		static void StepCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.m_gameObject.activeInHierarchy) { c.done = true; continue; }
				if (Ready(c, endOfFrame)) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		// ---- destroy ----
		internal static void Destroy(Object obj)
		{
			if (Object.IsNull(obj) || pendingDestroy.Contains(obj)) return;
			pendingDestroy.Add(obj);
		}
		static void DestroyPending()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
		}
		internal static void DestroyNow(Object obj)
		{
			if (Object.IsNull(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				if (go.live && go.activeInHierarchy) Deactivate(go);
				if (go.transform.m_parent != null) go.transform.m_parent.children.Remove(go.transform);
				go.transform.m_parent = null;
				DestroyTree(go);
				objects.RemoveAll(o => o.destroyed);
				return;
			}
			Component c = obj as Component;
			if (c != null)
			{
				// Destroying a Transform is ignored without any message, unlike Unity, which logs
				// an error.
				if (c is Transform) return;
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null)
				{
					StopAllCoroutines(m);
					if (m.onEnableSent) { m.onEnableSent = false; Message(m, "OnDisable"); }
					if (m.awoken) Message(m, "OnDestroy");
				}
				c.destroyed = true;
				if (c.m_gameObject != null) c.m_gameObject.components.RemoveAll(x => ReferenceEquals(x, c));
				return;
			}
			// Other objects, such as a ScriptableObject, are only marked destroyed and get no
			// OnDisable or OnDestroy, unlike Unity, which sends both.
			obj.destroyed = true;
		}
		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && !m.destroyed) { StopAllCoroutines(m); if (m.awoken) Message(m, "OnDestroy"); }
			}
			foreach (Transform t in go.transform.children.ToArray()) DestroyTree(t.m_gameObject);
			foreach (Component c in go.components) c.destroyed = true;
			go.destroyed = true;
		}

		// ---- levels ----
		internal static void RequestLoad(string name, bool additive) { pendingLoads.Add(new KeyValuePair<string, bool>(name, additive)); }
		internal static void CompleteLoads()
		{
			while (pendingLoads.Count > 0)
			{
				KeyValuePair<string, bool> load = pendingLoads[0];
				pendingLoads.RemoveAt(0);
				if (!load.Value)
				{
					foreach (GameObject go in objects.ToArray())
						if (!go.destroyed && go.transform.m_parent == null && !go.dontDestroy) DestroyNow(go);
				}
				// The old scene's root objects are already gone by this point, and LoadScene
				// builds nothing for a name with no file. So a wrong name leaves an empty level,
				// unlike Unity, which logs an error and keeps the current scene.
				int index = SceneLoader.LoadScene(load.Key);
				Host.Report("scene: " + load.Key);
				if (!load.Value)
					foreach (MonoBehaviour m in Behaviours()) if (Runs(m)) Message(m, "OnLevelWasLoaded", new object[] { index });
			}
		}
	}
}
