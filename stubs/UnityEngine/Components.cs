// Stand-in for the Unity engine: Camera, colliders, Physics2D, renderers, assets (Texture, Sprite, TextAsset, AudioClip), audio and Animator.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;

		// The enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Object o in Runtime.FindAll(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.m_enabled && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}
		/// <summary>
		/// Every camera is treated as orthographic and as filling the whole screen; Unity also has
		/// perspective cameras and viewport rects.
		/// </summary>
		float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 local = new Vector3((p.x / Screen.width * 2f - 1f) * HalfWidth, (p.y / Screen.height * 2f - 1f) * orthographicSize, p.z);
			return transform.position + transform.rotation * local;
		}
		public Vector3 WorldToScreenPoint(Vector3 w)
		{
			Vector3 d = Quaternion.Inverse(transform.rotation) * (w - transform.position);
			return new Vector3((d.x / HalfWidth + 1f) / 2f * Screen.width, (d.y / orthographicSize + 1f) / 2f * Screen.height, d.z);
		}
		public Vector3 ScreenToViewportPoint(Vector3 p) { return new Vector3(p.x / Screen.width, p.y / Screen.height, p.z); }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
	}
	public class Collider2D : Behaviour { }
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = new Vector2(1, 1);
		public Vector2 offset { get; set; }
		public Vector2 center { get { return offset; } set { offset = value; } }

		/// <summary>
		/// The box stays axis-aligned: position and scale follow the transform, but rotation is
		/// ignored, unlike Unity, where the collider turns with its object.
		/// </summary>
		internal Rect WorldRect()
		{
			Vector3 c = transform.TransformPoint(offset);
			Vector3 s = transform.lossyScale;
			float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
			return new Rect(c.x - w / 2, c.y - h / 2, w, h);
		}
	}

	/// <summary>
	/// Only the collider is kept; Unity's RaycastHit2D also gives the point, normal and distance.
	/// </summary>
	public struct RaycastHit2D
	{
		public Collider2D collider { get; internal set; }
	}

	public static class Physics2D
	{
		// Enabled BoxCollider2Ds of active objects; the nearest to the camera (smallest z), then the newest, first.
		static List<BoxCollider2D> Colliders()
		{
			List<BoxCollider2D> r = new List<BoxCollider2D>();
			foreach (Object o in Runtime.FindAll(typeof(BoxCollider2D))) if (((BoxCollider2D)o).m_enabled) r.Add((BoxCollider2D)o);
			r.Reverse();
			List<BoxCollider2D> sorted = new List<BoxCollider2D>(r);
			sorted.Sort((a, b) => { int k = a.transform.position.z.CompareTo(b.transform.position.z); return k != 0 ? k : r.IndexOf(a).CompareTo(r.IndexOf(b)); });
			return sorted;
		}
		static bool Inside(Rect r, Vector2 p) { return p.x >= r.xMin && p.x <= r.xMax && p.y >= r.yMin && p.y <= r.yMax; }
		public static Collider2D OverlapPoint(Vector2 point)
		{
			foreach (BoxCollider2D c in Colliders()) if (Inside(c.WorldRect(), point)) return c;
			return null;
		}
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
		{
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.MaxValue;
			Vector2 d = direction.magnitude > 0 ? direction / direction.magnitude : Vector2.zero;
			foreach (BoxCollider2D c in Colliders())
			{
				Rect r = c.WorldRect();
				float t0 = 0, t1 = float.MaxValue;
				if (!Slab(origin.x, d.x, r.xMin, r.xMax, ref t0, ref t1) || !Slab(origin.y, d.y, r.yMin, r.yMax, ref t0, ref t1)) continue;
				if (t0 < bestT) { bestT = t0; best = new RaycastHit2D { collider = c }; }
			}
			return best;
		}
		static bool Slab(float o, float d, float min, float max, ref float t0, ref float t1)
		{
			if (Math.Abs(d) < 1e-9f) return o >= min && o <= max;
			float a = (min - o) / d, b = (max - o) / d;
			if (a > b) { float x = a; a = b; b = x; }
			t0 = Math.Max(t0, a); t1 = Math.Min(t1, b);
			return t0 <= t1;
		}
	}

	public class Material : Object
	{
		public Texture mainTexture { get; set; }
	}
	public class Renderer : Component
	{
		Material m_material;
		public bool enabled { get; set; } = true;
		public Material material { get { if (m_material == null) m_material = new Material(); return m_material; } set { m_material = value; } }
	}
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	// A texture has no pixels here; a sprite sheet's placeholder file lists its sprite names (one a line) in spriteNames.
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
		public string[] spriteNames = new string[0];
	}
	public class Sprite : Object
	{
		public Texture texture { get; internal set; }
	}
	public class TextAsset : Object
	{
		public string text { get; internal set; } = "";
	}
	public class AudioClip : Object
	{
	}

	public class AudioListener : Behaviour
	{
	}
	public class AudioSource : Behaviour
	{
		bool playing;
		int playFrame;
		float m_volume = 1f;
		bool m_mute;
		public AudioClip clip { get; set; }
		// A playing sound is reported again when it is muted or unmuted, or its volume goes to or from 0.
		public float volume
		{
			get { return m_volume; }
			// Values outside 0 to 1 are stored as given, whereas Unity clamps the volume to that
			// range.
			set { bool silenced = (m_volume == 0) != (value == 0); m_volume = value; if (silenced && isPlaying) Report(); }
		}
		public bool mute
		{
			get { return m_mute; }
			set { bool changed = m_mute != value; m_mute = value; if (changed && isPlaying) Report(); }
		}
		public bool loop { get; set; }
		// Clips have no length: a looping sound plays until stopped, another ends after the frame it started in.
		public bool isPlaying { get { return playing && (loop || Time.frameCount <= playFrame); } }
		public void Play()
		{
			if (clip == null) return;
			playing = true;
			playFrame = Time.frameCount;
			Report();
		}
		void Report() { Host.Report("sound: " + clip.name + " volume=" + volume.ToString("0.##", CultureInfo.InvariantCulture) + " mute=" + (mute ? "true" : "false")); }
		public void Stop() { playing = false; }
		/// <summary>
		/// Same as Stop here; in Unity a paused source keeps its position and UnPause resumes it.
		/// </summary>
		public void Pause() { playing = false; }
	}

	// No clips: a trigger (or Play) plays a blank clip of CLIP_SECONDS of game time, divided by speed, then sends AnimationEnd.
	public class Animator : Behaviour
	{
		public const float CLIP_SECONDS = 0.5f;
		float remaining;
		bool playing;
		public float speed { get; set; } = 1f;
		public Animator() { Runtime.animators.Add(this); }
		public void SetTrigger(string name) { Play(name); }
		/// <summary>
		/// Does nothing in this stub: SetTrigger starts the clip at once, so no trigger is ever
		/// left to clear, whereas Unity clears a set trigger.
		/// </summary>
		public void ResetTrigger(string name) { }
		/// <summary>
		/// The state name is ignored; every state plays the same blank clip.
		/// </summary>
		public void Play(string stateName) { playing = true; remaining = CLIP_SECONDS; }
		internal void Step()
		{
			if (destroyed) { Runtime.animators.RemoveAll(a => ReferenceEquals(a, this)); return; }
			if (!playing || !m_enabled || m_gameObject == null || !m_gameObject.live || !m_gameObject.activeInHierarchy) return;
			remaining -= Time.deltaTime * speed;
			if (remaining > 0) return;
			playing = false;
			m_gameObject.SendMessage("AnimationEnd");
		}
	}
}
