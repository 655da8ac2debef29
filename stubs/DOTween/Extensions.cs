// Stand-in for DOTween's ShortcutExtensions and TweenSettingsExtensions (the calls the game makes).
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Add(new Tweener(target, duration, () => target.localPosition, v => target.localPosition = v,
				(s, f) => Lerp(s, endValue, f)));
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration) { return Axis(target, 0, endValue, duration); }
		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration) { return Axis(target, 1, endValue, duration); }
		public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration) { return Axis(target, 2, endValue, duration); }

		// Moves one axis of localPosition; the other axes stay as other tweens leave them.
		static Tweener Axis(Transform target, int axis, float endValue, float duration)
		{
			return DOTween.Add(new Tweener(target, duration, () => target.localPosition,
				v => target.localPosition = With(target.localPosition, axis, Get(v, axis)),
				(s, f) => With(s, axis, Get(s, axis) + (endValue - Get(s, axis)) * f)));
		}

		static float Get(Vector3 v, int axis) { return axis == 0 ? v.x : axis == 1 ? v.y : v.z; }

		static Vector3 With(Vector3 v, int axis, float value)
		{
			return new Vector3(axis == 0 ? value : v.x, axis == 1 ? value : v.y, axis == 2 ? value : v.z);
		}

		static Vector3 Lerp(Vector3 a, Vector3 b, float f)
		{
			return new Vector3(a.x + (b.x - a.x) * f, a.y + (b.y - a.y) * f, a.z + (b.z - a.z) * f);
		}

		static float Dist(Vector3 a, Vector3 b)
		{
			float x = b.x - a.x, y = b.y - a.y, z = b.z - a.z;
			return (float)System.Math.Sqrt(x * x + y * y + z * z);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Add(new Tweener(target, duration, () => target.localScale, v => target.localScale = v,
				(s, f) => Lerp(s, endValue, f)));
		}

		// A Catmull-Rom curve from the current local position through the waypoints; each segment gets time in proportion to its chord.
		public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear,
			PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
		{
			// In this stub, pathMode, resolution and gizmoColor are ignored. In DOTween,
			// resolution sets how finely each Catmull-Rom segment of the path is sampled.
			return DOTween.Add(new Tweener(target, duration, () => target.localPosition, v => target.localPosition = v,
				(s, f) => PathPoint(s, path, pathType, f)));
		}

		static Vector3 PathPoint(Vector3 start, Vector3[] path, PathType type, float f)
		{
			int n = path.Length + 1;
			Vector3[] p = new Vector3[n];
			p[0] = start;
			for (int i = 0; i < path.Length; i++) p[i + 1] = path[i];
			if (n == 1) return start;
			float total = 0f;
			float[] len = new float[n - 1];
			for (int i = 0; i < n - 1; i++) { len[i] = Dist(p[i], p[i + 1]); total += len[i]; }
			if (total <= 0f) return p[n - 1];
			float d = f * total;
			int seg = 0;
			while (seg < n - 2 && d > len[seg]) { d -= len[seg]; seg++; }
			float t = len[seg] > 0f ? d / len[seg] : 1f;
			if (type != PathType.CatmullRom) return Lerp(p[seg], p[seg + 1], t);
			Vector3 p0 = p[seg > 0 ? seg - 1 : 0], p1 = p[seg], p2 = p[seg + 1], p3 = p[seg + 2 < n ? seg + 2 : n - 1];
			float t2 = t * t, t3 = t2 * t;
			return 0.5f * ((2f * p1) + (p2 - p0) * t + (2f * p0 - 5f * p1 + 4f * p2 - p3) * t2 + (3f * p1 - p0 - 3f * p2 + p3) * t3);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
		public static T SetLoops<T>(this T t, int loops) where T : Tween { t.loops = loops; return t; }

		public static Sequence Append(this Sequence s, Tween t)
		{
			t.owner = s;
			s.AddItem(t, null, t.duration);
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval) { s.AddItem(null, null, interval); return s; }
		public static Sequence AppendCallback(this Sequence s, TweenCallback callback) { s.AddItem(null, callback, 0f); return s; }
	}
}
