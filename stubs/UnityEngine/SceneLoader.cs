// Stand-in for the Unity engine: the blank scene/prefab reader, Resources, and Instantiate's deep clone.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	internal class LoadContext
	{
		public string file;
		public List<GameObject> roots = new List<GameObject>();
		public bool prefab;
		public List<KeyValuePair<object, JsonElement>> members = new List<KeyValuePair<object, JsonElement>>();
	}

	internal static class SceneLoader
	{
		internal static string ScenesDir { get { return Path.Combine(Host.ProjectRoot, "Assets", "Client", "Scenes"); } }

		// Builds Assets/Client/Scenes/<name>.json (no file: an empty scene); returns the scene's index.
		internal static int LoadScene(string name)
		{
			string path = Path.Combine(ScenesDir, name + ".json");
			int index = -1;
			if (Directory.Exists(ScenesDir))
			{
				List<string> names = new List<string>();
				foreach (string f in Directory.GetFiles(ScenesDir, "*.json")) names.Add(Path.GetFileNameWithoutExtension(f));
				// Indices come from the ordinal sort of the JSON file names in the folder. With A,
				// B and C present, loading B gives 1, and a name with no file gives -1. In Unity
				// the index is the scene's place in the build settings instead.
				names.Sort(StringComparer.Ordinal);
				index = names.IndexOf(name);
			}
			if (!File.Exists(path)) return index;
			LoadContext ctx = new LoadContext { file = "Scenes/" + name + ".json" };
			using (JsonDocument doc = Parse(path))
			{
				if (doc == null) return index;
				JsonElement objs;
				if (doc.RootElement.TryGetProperty("objects", out objs))
					foreach (JsonElement o in objs.EnumerateArray()) ctx.roots.Add(Build(o, null, false, ctx));
				SetAllMembers(ctx);
			}
			List<GameObject> built = new List<GameObject>();
			foreach (GameObject r in ctx.roots) Collect(r, built);
			foreach (GameObject g in built) g.building = false;
			foreach (GameObject r in ctx.roots) if (r.m_active && !r.destroyed) Runtime.Activate(r);
			return index;
		}

		// A prefab: an inactive template outside the scene.
		internal static GameObject LoadPrefab(string path, string assetPath)
		{
			LoadContext ctx = new LoadContext { file = assetPath, prefab = true };
			using (JsonDocument doc = Parse(path))
			{
				if (doc == null) return null;
				GameObject root = Build(doc.RootElement, null, true, ctx);
				root.name = Path.GetFileName(assetPath).Replace(".prefab.json", "");
				ctx.roots.Add(root);
				SetAllMembers(ctx);
				return root;
			}
		}

		internal static JsonDocument Parse(string path)
		{
			try { return JsonDocument.Parse(File.ReadAllText(path), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true }); }
			catch (Exception e) { Host.Report("error: " + path + ": " + e.Message); return null; }
		}

		static void Collect(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform t in go.transform.children) Collect(t.m_gameObject, list);
		}

		static GameObject Build(JsonElement e, Transform parent, bool template, LoadContext ctx)
		{
			JsonElement v;
			string name = e.TryGetProperty("name", out v) ? v.GetString() : "GameObject";
			GameObject go = new GameObject(name, template, true);
			if (e.TryGetProperty("active", out v)) go.m_active = v.GetBoolean();
			if (e.TryGetProperty("tag", out v)) go.tag = v.GetString();
			if (e.TryGetProperty("layer", out v)) go.layer = v.GetInt32();
			if (parent != null) { go.transform.m_parent = parent; parent.children.Add(go.transform); }
			if (e.TryGetProperty("components", out v))
			{
				foreach (JsonProperty p in v.EnumerateObject())
				{
					string typeName = p.Name;
					int hash = typeName.IndexOf('#');
					if (hash >= 0) typeName = typeName.Substring(0, hash);
					Type t = Runtime.FindType(typeName, typeof(Component));
					if (t == null) { Host.Report("error: " + ctx.file + ": no component class " + typeName); continue; }
					Component c = go.AddComponent(t);
					if (p.Value.ValueKind == JsonValueKind.Object) ctx.members.Add(new KeyValuePair<object, JsonElement>(c, p.Value));
				}
			}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement ch in v.EnumerateArray()) Build(ch, go.transform, template, ctx);
			return go;
		}

		static void SetAllMembers(LoadContext ctx)
		{
			foreach (KeyValuePair<object, JsonElement> kv in ctx.members) SetMembers(kv.Key, kv.Value, ctx);
		}

		// Fields (any visibility, inherited too) by name; a settable property where no field has the name.
		internal static void SetMembers(object target, JsonElement obj, LoadContext ctx)
		{
			foreach (JsonProperty p in obj.EnumerateObject())
			{
				if (p.Name == "type" && target is ScriptableObject) continue;
				FieldInfo f = FindField(target.GetType(), p.Name);
				PropertyInfo prop = f == null ? FindProperty(target.GetType(), p.Name) : null;
				if (f == null && prop == null) { Host.Report("error: " + ctx.file + ": no member " + p.Name + " on " + target.GetType().Name); continue; }
				Type t = f != null ? f.FieldType : prop.PropertyType;
				try
				{
					object value = Convert(p.Value, t, ctx);
					if (f != null) f.SetValue(target, value); else prop.SetValue(target, value);
				}
				catch (Exception e) { Host.Report("error: " + ctx.file + ": " + target.GetType().Name + "." + p.Name + ": " + e.Message); }
			}
		}
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static FieldInfo FindField(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, All);
				if (f != null && !f.IsLiteral) return f;
			}
			return null;
		}
		static PropertyInfo FindProperty(Type type, string name)
		{
			for (Type t = type; t != null; t = t.BaseType)
			{
				PropertyInfo p = t.GetProperty(name, All);
				if (p != null && p.GetSetMethod(true) != null) return p;
			}
			return null;
		}

		static float F(JsonElement a, int i, float def) { return a.GetArrayLength() > i ? a[i].GetSingle() : def; }

		internal static object Convert(JsonElement v, Type t, LoadContext ctx)
		{
			if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
			Type under = Nullable.GetUnderlyingType(t);
			if (under != null) t = under;
			if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (t == typeof(bool)) return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
			if (t.IsEnum)
				return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
			if (t.IsPrimitive || t == typeof(decimal))
			{
				double d = v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), CultureInfo.InvariantCulture) : v.GetDouble();
				return System.Convert.ChangeType(d, t, CultureInfo.InvariantCulture);
			}
			if (t == typeof(Vector2)) return new Vector2(F(v, 0, 0), F(v, 1, 0));
			if (t == typeof(Vector3)) return new Vector3(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0));
			if (t == typeof(Color)) return new Color(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0), F(v, 3, 1));
			if (t == typeof(Quaternion)) return Quaternion.Euler(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0));
			if (t == typeof(Rect)) return new Rect(F(v, 0, 0), F(v, 1, 0), F(v, 2, 0), F(v, 3, 0));
			if (typeof(GameObject) == t || typeof(Component).IsAssignableFrom(t) || (t.IsInterface && v.ValueKind == JsonValueKind.String))
				return Reference(v.GetString(), t, ctx);
			if (typeof(Object).IsAssignableFrom(t) && v.ValueKind == JsonValueKind.String)
			{
				Object o = Resources.Load(v.GetString(), t);
				if (o == null) Host.Report("error: " + ctx.file + ": no resource " + v.GetString() + " (" + t.Name + ")");
				return o;
			}
			if (t.IsArray)
			{
				Type et = t.GetElementType();
				Array a = Array.CreateInstance(et, v.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray()) a.SetValue(Convert(e, et, ctx), i++);
				return a;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = t.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in v.EnumerateArray()) list.Add(Convert(e, et, ctx));
				return list;
			}
			if (t == typeof(object))
			{
				if (v.ValueKind == JsonValueKind.String) return v.GetString();
				if (v.ValueKind == JsonValueKind.Number) return v.GetDouble();
				if (v.ValueKind == JsonValueKind.True || v.ValueKind == JsonValueKind.False) return v.GetBoolean();
				return v.GetRawText();
			}
			if (v.ValueKind == JsonValueKind.Object)
			{
				object o = Activator.CreateInstance(t, true);
				SetMembers(o, v, ctx);
				return o;
			}
			throw new InvalidDataException("cannot read " + v.GetRawText() + " as " + t.Name);
		}

		// "path" or "path#TypeName": an object of this file (scene: from its top level; prefab: from its root), else an active one anywhere, else a prefab.
		static object Reference(string path, Type t, LoadContext ctx)
		{
			string typeName = null;
			int hash = path.IndexOf('#');
			if (hash >= 0) { typeName = path.Substring(hash + 1); path = path.Substring(0, hash); }
			GameObject go = FindIn(ctx, path) ?? GameObject.Find(path);
			if (go == null)
			{
				GameObject prefab = Resources.Load(path, typeof(GameObject)) as GameObject;
				if (prefab != null) go = prefab;
			}
			if (go == null) { Host.Report("error: " + ctx.file + ": no object " + path); return null; }
			if (t == typeof(GameObject)) return go;
			foreach (Component c in go.components)
			{
				if (!t.IsInstanceOfType(c)) continue;
				if (typeName == null || c.GetType().Name == typeName || c.GetType().FullName == typeName) return c;
			}
			Host.Report("error: " + ctx.file + ": no " + (typeName ?? t.Name) + " on " + path);
			return null;
		}
		static GameObject FindIn(LoadContext ctx, string path)
		{
			if (ctx.prefab)
			{
				GameObject root = ctx.roots.Count > 0 ? ctx.roots[0] : null;
				if (root == null) return null;
				if (path == "" || path == "." || path == root.name) return root;
				if (path.StartsWith(root.name + "/"))
				{
					Transform t0 = root.transform.Find(path.Substring(root.name.Length + 1));
					if (t0 != null) return t0.m_gameObject;
				}
				Transform t1 = root.transform.Find(path);
				return t1 == null ? null : t1.m_gameObject;
			}
			string p = path.TrimStart('/');
			int i = p.IndexOf('/');
			string first = i < 0 ? p : p.Substring(0, i);
			foreach (GameObject r in ctx.roots)
			{
				if (r.name != first) continue;
				Transform t = i < 0 ? r.transform : r.transform.Find(p.Substring(i + 1));
				if (t != null) return t.m_gameObject;
			}
			return null;
		}
	}

	// Instantiate: clones a hierarchy with its components' serialized field values; references into the original hierarchy point at the clone.
	internal static class Cloner
	{
		static readonly Assembly stubs = typeof(Object).Assembly;
		static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			Component comp = original as Component;
			if (go == null && comp == null)
			{
				// Any other Object is copied one level deep, so a list or array it holds stays
				// shared with the original. Unity copies through serialization, which gives the
				// copy its own collections.
				Object copy = (Object)memberwise.Invoke(original, null);
				copy.destroyed = false;
				copy.name = original.name + "(Clone)";
				return copy;
			}
			if (go == null) go = comp.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyTree(go, null, map, pairs);
			root.name = go.name + "(Clone)";
			if (position.HasValue) root.transform.localPosition = position.Value;
			if (rotation.HasValue) root.transform.localRotation = rotation.Value;
			foreach (KeyValuePair<Component, Component> p in pairs) CopyFields(p.Key, p.Value, map);
			List<GameObject> all = new List<GameObject>();
			foreach (Object o in map.Values) if (o is GameObject) all.Add((GameObject)o);
			foreach (GameObject g in all) g.building = false;
			if (root.m_active) Runtime.Activate(root);
			return go == original ? (Object)root : map[comp];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name, false, true);
			dst.m_active = src.m_active;
			dst.tag = src.tag;
			dst.layer = src.layer;
			map[src] = dst;
			map[src.transform] = dst.transform;
			Transform st = src.transform, dt = dst.transform;
			dt.localPosition = st.localPosition; dt.localRotation = st.localRotation; dt.localScale = st.localScale;
			if (parent != null) { dt.m_parent = parent; parent.children.Add(dt); }
			foreach (Component c in src.components)
			{
				if (c is Transform || c.destroyed) continue;
				Component d = dst.AddComponent(c.GetType());
				if (c is Behaviour) ((Behaviour)d).m_enabled = ((Behaviour)c).m_enabled;
				map[c] = d;
				pairs.Add(new KeyValuePair<Component, Component>(c, d));
			}
			foreach (Transform ch in st.children) CopyTree(ch.m_gameObject, dt, map, pairs);
			return dst;
		}

		static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
		{
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
#pragma warning disable SYSLIB0050
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (t.Assembly != stubs && !f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map, 0));
				}
			}
		}

		static object Remap(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null || depth > 8) return v;
			Object uo = v as Object;
			if (!ReferenceEquals(uo, null)) { Object m; return map.TryGetValue(uo, out m) ? m : v; }
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
			if (t.IsArray)
			{
				Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(Remap(a.GetValue(i), map, depth + 1), i);
				return b;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList a = (IList)v, b = (IList)Activator.CreateInstance(t);
				foreach (object o in a) b.Add(Remap(o, map, depth + 1));
				return b;
			}
			bool plain = t.Assembly == stubs || (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"));
			// A value that is not plain, such as a Dictionary or a game class without
			// [Serializable], comes back as the same instance, so clone and original share it.
			// Unity does not copy such values at all, so the clone keeps what its own field
			// initializer made.
			if (!plain || typeof(Delegate).IsAssignableFrom(t)) return v;
			object copy = memberwise.Invoke(v, null);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(copy, Remap(f.GetValue(v), map, depth + 1));
			return copy;
		}
	}

	// Reads Assets/Client/Resources: X.prefab.json (prefab), X.asset.json (ScriptableObject), X.json/X.txt (TextAsset),
	// X.png (Texture2D or Sprite; a text placeholder lists sprite names), X.wav (AudioClip). Each asset is loaded once.
	public static class Resources
	{
		static readonly string[] exts = { ".prefab.json", ".asset.json", ".json", ".txt", ".png", ".wav" };
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();
		internal static void Reset() { cache.Clear(); }
		static string Dir { get { return Path.Combine(Host.ProjectRoot, "Assets", "Client", "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path, Type type)
		{
			string b = Path.Combine(Dir, path);
			foreach (string ext in exts)
			{
				if (!File.Exists(b + ext)) continue;
				Object o = LoadFile(b + ext, path, ext, type);
				if (o != null) return o;
			}
			return null;
		}

		/// <summary>
		/// Only files named path plus one of the extensions count, not the contents of a folder at
		/// path. Unity's LoadAll loads every asset in such a folder, while here a folder name
		/// yields an empty array.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			List<Object> r = new List<Object>();
			string b = Path.Combine(Dir, path);
			foreach (string ext in exts)
				if (File.Exists(b + ext)) AddAll(b + ext, path, ext, typeof(T), r);
			return Array.ConvertAll(r.ToArray(), o => (T)o);
		}
		static void AddAll(string file, string path, string ext, Type type, List<Object> r)
		{
			if (type == typeof(Sprite) && ext == ".png")
			{
				Texture tex = (Texture)LoadFile(file, path, ext, typeof(Texture));
				if (tex.spriteNames.Length == 0) { r.Add(LoadFile(file, path, ext, typeof(Sprite))); return; }
				foreach (string n in tex.spriteNames) r.Add(SheetSprite(file, tex, n));
				return;
			}
			Object o = LoadFile(file, path, ext, type);
			if (o != null) r.Add(o);
		}
		static Sprite SheetSprite(string file, Texture tex, string n)
		{
			string key = file + "|sprite|" + n;
			Object o;
			if (!cache.TryGetValue(key, out o)) cache[key] = o = new Sprite { name = n, texture = tex };
			return (Sprite)o;
		}

		static Object LoadFile(string file, string path, string ext, Type type)
		{
			string name = Path.GetFileName(path);
			// A .wav becomes an AudioClip made without reading the file, so it holds no sound,
			// unlike Unity, which imports the audio data.
			string kind = ext == ".prefab.json" ? "prefab" : ext == ".asset.json" ? "asset" : ext == ".png" ? "image" : ext == ".wav" ? "audio" : "text";
			if (kind == "image" && type == typeof(Sprite))
			{
				Texture tex = (Texture)LoadFile(file, path, ext, typeof(Texture));
				return SheetSprite(file, tex, name);
			}
			Object o;
			if (!cache.TryGetValue(file, out o) || Object.IsNull(o))
			{
				o = Read(file, name, kind);
				if (o == null) return null;
				cache[file] = o;
			}
			if (type.IsInstanceOfType(o)) return o;
			if (o is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)o).GetComponent(type);
			return null;
		}

		static Object Read(string file, string name, string kind)
		{
			Object o = null;
			if (kind == "prefab") o = SceneLoader.LoadPrefab(file, file.Substring(Dir.Length + 1));
			else if (kind == "asset")
			{
				using (JsonDocument doc = SceneLoader.Parse(file))
				{
					if (doc == null) return null;
					JsonElement t;
					string typeName = doc.RootElement.TryGetProperty("type", out t) ? t.GetString() : "ScriptableObject";
					Type type = Runtime.FindType(typeName, typeof(ScriptableObject));
					if (type == null) { Host.Report("error: " + file + ": no ScriptableObject class " + typeName); return null; }
					ScriptableObject so = ScriptableObject.CreateInstance(type);
					so.name = name;
					SceneLoader.SetMembers(so, doc.RootElement, new LoadContext { file = file, prefab = true });
					o = so;
				}
			}
			else if (kind == "text")
			{
				byte[] bytes = File.ReadAllBytes(file);
				o = new TextAsset { text = Encoding.UTF8.GetString(bytes) };
			}
			else if (kind == "audio") o = new AudioClip();
			else
			{
				byte[] bytes = File.ReadAllBytes(file);
				Texture2D tex = new Texture2D(0, 0);
				if (!tex.LoadImage(bytes) && bytes.Length > 0)
				{
					List<string> names = new List<string>();
					foreach (string l in Encoding.UTF8.GetString(bytes).Split('\n')) if (l.Trim() != "") names.Add(l.Trim());
					tex.spriteNames = names.ToArray();
				}
				o = tex;
			}
			if (o != null && !(o is GameObject) && !(o is ScriptableObject)) o.name = name;
			return o;
		}
	}
}
