// Stand-in for DOTween (DG.Tweening): a small working replacement; tweens run on game time under DOTween.timeScale.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	/// <summary>
	/// Only six eases exist here; DOTween has many more.
	/// </summary>
	public enum Ease { Linear, InSine, OutSine, OutQuad, InCubic, OutCubic }
	public enum LogBehaviour { Default }
	public enum PathType { Linear, CatmullRom }
	public enum PathMode { Full3D }

	public static class DOTween
	{
		public static float timeScale = 1f;
		static List<Tween> tweens = new List<Tween>();

		/// <summary>
		/// Empty body: all three arguments are ignored, whereas DOTween.Init applies the recycling,
		/// safe-mode and log settings.
		/// </summary>
		public static void Init(bool recycleAllByDefault, bool useSafeMode, LogBehaviour logBehaviour) { }

		public static Sequence Sequence() { return Add(new Sequence()); }

		public static int KillAll()
		{
			int n = 0;
			foreach (Tween t in tweens)
				if (!t.killed) { t.killed = true; n++; }
			tweens.Clear();
			return n;
		}

		public static int PauseAll()
		{
			int n = 0;
			foreach (Tween t in tweens)
				if (!t.killed && !t.paused && t.owner == null) { t.paused = true; n++; }
			return n;
		}

		// Called once a frame by the engine with Time.deltaTime.
		public static void Step(float deltaTime)
		{
			float dt = deltaTime * timeScale;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.killed || t.paused || t.owner != null) continue;
				try { t.Advance(dt); }
				catch (Exception ex) { t.killed = true; Host.Report("error: " + ex); }
			}
			tweens.RemoveAll(t => t.killed || t.owner != null);
		}

		public static void ResetAll()
		{
			KillAll();
			timeScale = 1f;
		}

		internal static T Add<T>(T t) where T : Tween
		{
			tweens.Add(t);
			return t;
		}

		internal static void Call(TweenCallback cb)
		{
			if (cb == null) return;
			try { cb(); }
			catch (Exception ex) { Host.Report("error: " + ex); }
		}

		internal static float Eval(Ease ease, float t)
		{
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
				case Ease.OutSine: return Mathf.Sin(t * Mathf.PI * 0.5f);
				case Ease.InCubic: return t * t * t;
				case Ease.OutCubic: t -= 1f; return t * t * t + 1f;
				default: return -t * (t - 2f);	// OutQuad, DOTween's default
			}
		}
	}

	public abstract class Tween
	{
		internal float duration;
		internal int loops = 1;
		internal Ease ease = Ease.OutQuad;
		internal TweenCallback onComplete;
		internal bool killed, paused;
		internal Sequence owner;
		float position;
		int completedLoops;

		internal virtual bool TargetLost() { return false; }
		internal abstract void Goto(float t);	// forward to time t of the current loop (0..duration)
		internal abstract void Rewind();		// back to the start of a loop

		internal void Advance(float dt)
		{
			if (TargetLost()) { killed = true; return; }
			position += dt;
			while (!killed)
			{
				if (position < duration - 1e-4f) { Goto(position); return; }	// a frame-time sum that falls short by rounding still ends
				Goto(duration);
				if (killed) return;
				completedLoops++;
				if (loops >= 0 && completedLoops >= loops)
				{
					killed = true;
					DOTween.Call(onComplete);
					return;
				}
				position = Mathf.Max(0f, position - duration);
				Rewind();
				if (duration <= 0f) return;
			}
		}
	}

	public class Tweener : Tween
	{
		internal Transform target;
		Func<Vector3> get;
		Action<Vector3> set;
		Func<Vector3, float, Vector3> at;	// value at eased fraction, from the start value
		bool started;
		Vector3 start;

		internal Tweener(Transform target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, float, Vector3> at)
		{
			this.target = target;
			this.duration = duration;
			this.get = get;
			this.set = set;
			this.at = at;
		}

		internal override bool TargetLost() { return target == null; }

		internal override void Goto(float t)
		{
			if (!started) { start = get(); started = true; }
			float f = duration > 0f ? DOTween.Eval(ease, Mathf.Clamp01(t / duration)) : 1f;
			set(at(start, f));
		}

		internal override void Rewind()
		{
			if (started) set(at(start, 0f));
		}
	}

	public class Sequence : Tween
	{
		class Item { public float at; public Tween tween; public TweenCallback callback; public bool done; }
		List<Item> items = new List<Item>();

		internal Sequence() { ease = Ease.Linear; }

		internal void AddItem(Tween tween, TweenCallback callback, float length)
		{
			items.Add(new Item { at = duration, tween = tween, callback = callback });
			duration += length;
		}

		internal override void Goto(float pos)
		{
			foreach (Item it in items)
			{
				if (it.done) continue;
				if (pos < it.at - 1e-4f) break;
				if (it.tween == null)
				{
					it.done = true;
					DOTween.Call(it.callback);
				}
				else
				{
					Tween t = it.tween;
					if (t.TargetLost()) { killed = true; return; }
					float local = pos - it.at;
					bool end = local >= t.duration - 1e-4f;
					t.Goto(end ? t.duration : Mathf.Max(0f, local));
					if (killed) return;
					if (!end) break;
					it.done = true;
					DOTween.Call(t.onComplete);
				}
				if (killed) return;
			}
		}

		internal override void Rewind()
		{
			for (int i = items.Count - 1; i >= 0; i--)
			{
				items[i].done = false;
				if (items[i].tween != null && !items[i].tween.TargetLost()) items[i].tween.Rewind();
			}
		}
	}
}
