// Stand-in for the DOTween tween library (DG.Tweening) and its tk2d shortcuts: only the members the
// game calls. Values move with the frames that UnityEngine.Engine runs.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
	public enum Ease { Linear, InOutSine, OutBounce, OutBack, InBack }

	public delegate void TweenCallback();

	public class Tween
	{
		internal float duration;
		internal float delay;
		internal int loops = 1;
		/// <summary>
		/// A tween without SetEase moves linearly here, while DOTween's default ease is OutQuad.
		/// </summary>
		internal Ease ease = Ease.Linear;
		internal TweenCallback onComplete;
		internal bool killed;
		internal bool complete;
		internal float elapsed;
		int completedLoops;

		/// <summary>Advances by dt; true once the tween has ended.</summary>
		internal bool Step(float dt)
		{
			if (killed || complete)
				return true;
			elapsed += dt;
			if (elapsed < delay)
				return false;
			while (Advance(elapsed - delay))
			{
				completedLoops++;
				if (loops != -1 && completedLoops >= loops)
				{
					complete = true;
					if (onComplete != null)
						onComplete();
					return true;
				}
				elapsed = delay;
				Restart();
			}
			return false;
		}

		/// <summary>Plays the loop at t seconds; true when the loop has reached its end.</summary>
		internal virtual bool Advance(float t)
		{
			return true;
		}

		internal virtual void Restart()
		{
		}
	}

	public class Tweener : Tween
	{
		Action begin;
		Action<float> apply;
		bool begun;

		internal Tweener(float duration, Action begin, Action<float> apply)
		{
			this.duration = duration;
			this.begin = begin;
			this.apply = apply;
			DOTween.tweens.Add(this);
		}

		internal override bool Advance(float t)
		{
			if (!begun)
			{
				begun = true;
				begin();
			}
			float part = duration <= 0 ? 1f : Math.Min(1f, t / duration);
			apply(Eased(part));
			return part >= 1f;
		}

		float Eased(float t)
		{
			const float back = 1.70158f;
			switch (ease)
			{
				case Ease.InOutSine: return (float)(-(Math.Cos(Math.PI * t) - 1) / 2);
				case Ease.OutBack: return 1 + (back + 1) * (float)Math.Pow(t - 1, 3) + back * (float)Math.Pow(t - 1, 2);
				case Ease.InBack: return (back + 1) * t * t * t - back * t * t;
				case Ease.OutBounce:
					if (t < 1 / 2.75f) return 7.5625f * t * t;
					if (t < 2 / 2.75f) return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
					if (t < 2.5f / 2.75f) return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
					return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
				default: return t;
			}
		}
	}

	/// <summary>Plays its tweens one after the other; a tween appended here plays only in it.</summary>
	public class Sequence : Tween
	{
		List<Tween> children = new List<Tween>();
		int current;
		float lastTime;

		public Sequence Append(Tween tween)
		{
			DOTween.tweens.Remove(tween);
			children.Add(tween);
			return this;
		}

		internal override bool Advance(float t)
		{
			float dt = t - lastTime;
			lastTime = t;
			while (current < children.Count && children[current].Step(dt))
			{
				current++;
				// Time a child runs past its end is dropped, so the next child starts from zero;
				// DOTween places sequence children on one timeline and carries that time into the
				// next.
				dt = 0;
			}
			return current >= children.Count;
		}

		internal override void Restart()
		{
			current = 0;
			lastTime = 0;
			foreach (Tween child in children)
			{
				child.complete = false;
				child.elapsed = 0;
			}
		}
	}

	public static class DOTween
	{
		internal static List<Tween> tweens = new List<Tween>();

		public static Sequence Sequence()
		{
			Sequence sequence = new Sequence();
			tweens.Add(sequence);
			return sequence;
		}

		internal static void Step(float dt)
		{
			foreach (Tween tween in tweens.ToList())
				if (tween.Step(dt))
					tweens.Remove(tween);
		}

		internal static void Clear()
		{
			tweens.Clear();
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			t.loops = loops;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		/// <summary>Tweens play from their creation; this only returns the tween.</summary>
		public static T Play<T>(this T t) where T : Tween
		{
			return t;
		}

		public static void Kill(this Tween t)
		{
			// Has no complete argument, unlike DOTween's Kill(bool complete = false); OnComplete
			// is not called, and the tween is dropped at its next Step.
			t.killed = true;
		}

		public static bool IsPlaying(this Tween t)
		{
			return !t.killed && !t.complete;
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(Vector3.one * endValue, duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			Vector3 start = Vector3.zero;
			return new Tweener(duration, () => start = target.localScale, t => target.localScale = start + (endValue - start) * t);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			float start = 0;
			return new Tweener(duration, () => start = target.localPosition.x, t =>
			{
				float x = start + (endValue - start) * t;
				target.localPosition = new Vector3(snapping ? (float)Math.Round(x) : x, target.localPosition.y, target.localPosition.z);
			});
		}

		public static Tweener DOColor(this tk2dSlicedSprite target, Color endValue, float duration)
		{
			Color start = new Color();
			return new Tweener(duration, () => start = target.color, t => target.color = Color.Lerp(start, endValue, t));
		}
	}
}
