// Stand-in for the Unity engine: GameObject (components, activation, Find).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool m_active = true;
		internal bool template;   // a prefab loaded by Resources: never in the scene, no messages
		internal bool building;   // being built by the loader or Instantiate: no messages yet
		Transform m_transform;
		/// <summary>
		/// Accepts any string; Unity throws when the tag is not defined in the project.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false, false) { }
		internal GameObject(string name, bool template, bool building)
		{
			this.name = name;
			this.template = template;
			this.building = building;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			components.Add(m_transform);
			if (!template) Runtime.objects.Add(this);
		}

		internal bool live { get { return !template && !building && !destroyed; } }

		public Transform transform { get { return m_transform; } }
		public GameObject gameObject { get { return this; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public bool activeSelf { get { return m_active; } }
		public bool activeInHierarchy
		{
			get { return m_active && (m_transform.m_parent == null || m_transform.m_parent.m_gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_active == value) return;
			bool was = activeInHierarchy;
			m_active = value;
			bool now = activeInHierarchy;
			if (was != now && live)
			{
				if (now) Runtime.Activate(this); else Runtime.Deactivate(this);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Runtime.FindType(className, typeof(Component));
			if (t == null) { Host.Report("error: AddComponent: no component class " + className); return null; }
			return AddComponent(t);
		}
		public Component AddComponent(Type componentType)
		{
			if (componentType == typeof(Transform)) return m_transform;
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.m_gameObject = this;
			// Unity's serializer gives a serialized field of a [Serializable] class an instance.
			for (Type t = componentType; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (System.Reflection.FieldInfo f in t.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly))
					if ((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && f.FieldType.IsClass && (f.FieldType.Attributes & System.Reflection.TypeAttributes.Serializable) != 0 && !typeof(Object).IsAssignableFrom(f.FieldType)
						&& f.FieldType != typeof(string) && !f.FieldType.IsArray && !f.FieldType.IsGenericType && f.FieldType.GetConstructor(Type.EmptyTypes) != null && f.GetValue(c) == null)
						f.SetValue(c, Activator.CreateInstance(f.FieldType));
			components.Add(c);
			if (live && activeInHierarchy && c is MonoBehaviour) Runtime.AwakeComponent((MonoBehaviour)c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (!c.destroyed && c is T) return (T)(object)c;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> r = new List<T>();
			foreach (Component c in components) if (!c.destroyed && c is T) r.Add((T)(object)c);
			return r.ToArray();
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> r = new List<T>();
			Collect(this, includeInactive, r);
			return r.ToArray();
		}
		static void Collect<T>(GameObject go, bool includeInactive, List<T> r)
		{
			if (!includeInactive && !go.activeInHierarchy) return;
			foreach (Component c in go.components) if (!c.destroyed && c is T) r.Add((T)(object)c);
			foreach (Transform t in go.m_transform.children.ToArray()) Collect(t.m_gameObject, includeInactive, r);
		}
		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			foreach (Component c in components.ToArray())
				if (!c.destroyed && c is MonoBehaviour) Runtime.Message((MonoBehaviour)c, methodName, value == null ? null : new object[] { value });
		}

		// By name, or by "a/b/c" path from a root; only objects active in the hierarchy.
		public static GameObject Find(string name)
		{
			if (string.IsNullOrEmpty(name)) return null;
			if (name.IndexOf('/') >= 0)
			{
				string p = name.TrimStart('/');
				int i = p.IndexOf('/');
				string first = i < 0 ? p : p.Substring(0, i);
				foreach (GameObject go in Runtime.objects.ToArray())
				{
					if (!go.live || go.m_transform.m_parent != null || go.name != first) continue;
					Transform t = i < 0 ? go.m_transform : go.m_transform.Find(p.Substring(i + 1));
					if (t != null && t.m_gameObject.activeInHierarchy) return t.m_gameObject;
				}
				if (name.StartsWith("/")) return null;
			}
			foreach (GameObject go in Runtime.objects.ToArray())
				if (go.live && go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}
}
