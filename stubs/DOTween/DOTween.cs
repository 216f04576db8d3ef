// Stand-in for DOTween (DG.Tweening). A small replacement written from the game's calls, not DOTween's code.
// Running tweens are kept here; the "[DOTween]" GameObject (kept across scene loads) advances them each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public static class DOTween
	{
		internal static readonly List<Tweener> tweens = new List<Tweener>();
		static DOTweenComponent host;

		/// <summary>Makes the "[DOTween]" object that runs the tweens (the arguments are the settings the game leaves at their defaults).</summary>
		public static DOTweenSettings Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, bool? logBehaviour = null)
		{
			if (host == null)
			{
				GameObject go = new GameObject("[DOTween]");
				Object.DontDestroyOnLoad(go);
				host = go.AddComponent<DOTweenComponent>();
			}
			return new DOTweenSettings();
		}

		internal static void Add(Tweener t)
		{
			Init();
			tweens.Add(t);
		}

		/// <summary>Drops the tweens whose target was destroyed; returns how many.</summary>
		public static int Validate()
		{
			return tweens.RemoveAll(t => t.target == null);
		}

		public static void PauseAll()
		{
			foreach (Tweener t in tweens) t.paused = true;
		}

		/// <summary>Stops every tween; with complete, each first jumps to its end and calls OnComplete.</summary>
		public static void KillAll(bool complete = false)
		{
			Tweener[] all = tweens.ToArray();
			tweens.Clear();
			if (complete) foreach (Tweener t in all) t.Complete();
		}

		/// <summary>This stand-in keeps no pool of finished tweens, so there is nothing to clear.</summary>
		public static void ClearCachedTweens() { }

		internal static void Update(float dt)
		{
			foreach (Tweener t in tweens.ToArray())
			{
				if (t.paused || !tweens.Contains(t)) continue;
				if (t.target == null) { tweens.Remove(t); continue; }
				t.elapsed += dt;
				if (t.elapsed < t.duration) t.target.position = Vector3.Lerp(t.from, t.to, t.elapsed / t.duration);
				else { tweens.Remove(t); t.Complete(); }
			}
		}
	}

	/// <summary>Returned by DOTween.Init.</summary>
	public class DOTweenSettings
	{
		/// <summary>Room for tweens; this stand-in's list grows as needed.</summary>
		public DOTweenSettings SetCapacity(int tweenersCapacity, int sequencesCapacity) { return this; }
	}

	/// <summary>A move of a transform from where it was to an end position over a time.</summary>
	public class Tweener
	{
		internal Transform target;
		internal Vector3 from, to;
		internal float duration, elapsed;
		internal bool paused;
		TweenCallback onComplete;

		public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }

		internal void Complete()
		{
			if (target != null) target.position = to;
			if (onComplete != null) onComplete();
		}
	}

	public static class ShortcutExtensions
	{
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			Tweener t = new Tweener { target = target, from = target.position, to = endValue, duration = duration };
			DOTween.Add(t);
			return t;
		}
	}

	/// <summary>The "[DOTween]" object's behaviour: advances the tweens by each frame's time.</summary>
	public class DOTweenComponent : MonoBehaviour
	{
		void Update() { DOTween.Update(Time.deltaTime); }

		void OnDestroy() { DOTween.tweens.Clear(); }
	}
}
