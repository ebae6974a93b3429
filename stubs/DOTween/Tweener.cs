// Stand-in for the DOTween library: tweens driven each frame by a hidden "[DOTween]" object.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum LoopType { Restart, Yoyo }

	public enum Ease { Linear, OutQuad }

	public abstract class Tweener
	{
		internal object id;
		internal UnityEngine.Object target;
		internal float delay, duration, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal bool unscaled, speedBased, started, paused, killed;
		internal Ease ease = Ease.OutQuad;
		internal AnimationCurve curve;
		internal TweenCallback onStart, onComplete;

		public Tweener SetLoops(int loops, LoopType loopType = LoopType.Restart) { this.loops = loops; this.loopType = loopType; return this; }
		public Tweener SetId(object id) { this.id = id; return this; }
		public Tweener SetDelay(float delay) { this.delay = delay; return this; }
		public Tweener SetEase(Ease ease) { this.ease = ease; curve = null; return this; }
		public Tweener SetEase(AnimationCurve curve) { this.curve = curve; return this; }
		public Tweener SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
		public Tweener SetSpeedBased(bool isSpeedBased = true) { speedBased = isSpeedBased; return this; }
		public Tweener OnStart(TweenCallback action) { onStart = action; return this; }
		public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
		public abstract Tweener ChangeStartValue(object newStartValue);
		public abstract Tweener ChangeEndValue(object newEndValue, bool snapStartValue);

		internal abstract void Startup();
		internal abstract void Apply(float t);

		// Advances by dt; returns false once the tween is over.
		internal bool Advance(float dt)
		{
			if ((object)target != null && !target) return false;
			if (paused) return true;
			if (!started)
			{
				elapsed += dt;
				if (elapsed < delay) return true;
				dt = elapsed - delay;
				elapsed = 0;
				started = true;
				Startup();
				if (onStart != null) onStart();
			}
			elapsed += dt;
			if (loops > 0 && elapsed >= duration * loops)
			{
				Apply(loopType == LoopType.Yoyo && loops % 2 == 0 ? 0 : 1);
				killed = true;
				if (onComplete != null) onComplete();
				return false;
			}
			int loop = (int)(elapsed / duration);
			float p = elapsed / duration - loop;
			if (loopType == LoopType.Yoyo && loop % 2 == 1) p = 1 - p;
			Apply(curve != null ? curve.Evaluate(p) : ease == Ease.Linear ? p : p * (2 - p));
			return true;
		}
	}

	public class TweenerCore<T> : Tweener
	{
		internal Func<T> getter;
		internal Action<T> setter;
		internal Func<T, T, float, T> lerp;
		internal Func<T, T, float> distance;
		internal T startValue, endValue;
		internal bool startSet;

		public override Tweener ChangeStartValue(object newStartValue) { startValue = (T)newStartValue; startSet = true; return this; }

		public override Tweener ChangeEndValue(object newEndValue, bool snapStartValue)
		{
			endValue = (T)newEndValue;
			if (snapStartValue) ChangeStartValue(getter());
			return this;
		}

		internal override void Startup()
		{
			if (!startSet) startValue = getter();
			if (speedBased && distance != null) duration = distance(startValue, endValue) / duration;
		}

		internal override void Apply(float t) { setter(lerp(startValue, endValue, t)); }
	}

	public static class DOTween
	{
		static List<Tweener> tweens = new List<Tweener>();
		static DOTweenComponent driver;

		static DOTween() { Engine.Resetting += () => tweens.Clear(); }

		internal static TweenerCore<T> Add<T>(UnityEngine.Object target, Func<T> getter, Action<T> setter, T endValue, float duration, Func<T, T, float, T> lerp)
		{
			if (driver == null)
			{
				GameObject go = new GameObject("[DOTween]");
				UnityEngine.Object.DontDestroyOnLoad(go);
				driver = go.AddComponent<DOTweenComponent>();
			}
			TweenerCore<T> t = new TweenerCore<T> { target = target, getter = getter, setter = setter, endValue = endValue, duration = duration, lerp = lerp };
			tweens.Add(t);
			return t;
		}

		internal static void Update()
		{
			foreach (Tweener t in tweens.ToArray())
				if (!t.killed && !t.Advance(t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime)) Remove(t);
		}

		static void Remove(Tweener t) { t.killed = true; tweens.Remove(t); }

		internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
		internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return a + (b - a) * t; }
		internal static Color Lerp(Color a, Color b, float t) { return new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t)); }

		internal static Func<Color, Color, float, Color> AlphaLerp(Func<Color> getter)
		{
			return (a, b, t) => { Color c = getter(); c.a = Lerp(a.a, b.a, t); return c; };
		}

		public static Tweener To(Func<Color> getter, Action<Color> setter, Color endValue, float duration)
		{
			return Add(null, getter, setter, endValue, duration, Lerp);
		}

		public static Tweener ToAlpha(Func<Color> getter, Action<Color> setter, float endValue, float duration)
		{
			return Add(null, getter, setter, new Color(0, 0, 0, endValue), duration, AlphaLerp(getter));
		}

		/// <summary>
		/// Matches by id only. DOTween's Kill takes a target or an id and also kills the tweens of
		/// that target.
		/// </summary>
		public static int Kill(object id)
		{
			List<Tweener> found = tweens.FindAll(t => id.Equals(t.id));
			found.ForEach(Remove);
			return found.Count;
		}

		/// <summary>
		/// Also matches by id only, where DOTween's Pause matches targets too.
		/// </summary>
		public static int Pause(object id)
		{
			List<Tweener> found = tweens.FindAll(t => id.Equals(t.id));
			found.ForEach(t => t.paused = true);
			return found.Count;
		}
	}
}

namespace DG.Tweening.Core
{
	public class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(); }
	}
}
