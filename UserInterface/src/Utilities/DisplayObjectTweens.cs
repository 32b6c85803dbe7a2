using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Flash.Display;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Utilities
{
	/// <summary>
	/// Tweens started straight from a display object.
	/// </summary>
	public static class DisplayObjectTweens
	{
		/// <summary>
		/// The tweens SetNextTween runs on each target, until they complete or are cancelled.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<DisplayObject, System.Collections.Generic.List<ITween>> currentTweens = new System.Collections.Generic.Dictionary<DisplayObject, System.Collections.Generic.List<ITween>>();

		/// <summary>
		/// Runs tween on target, updated on each tick of the shared ticker until it completes.
		/// </summary>
		public static void SetNextTween(this DisplayObject target, ITween tween, object param)
		{
			System.Collections.Generic.List<ITween> tweens;
			if (!currentTweens.TryGetValue(target, out tweens))
			{
				tweens = new System.Collections.Generic.List<ITween>();
				currentTweens[target] = tweens;
			}
			tweens.Add(tween);
			Ticker.TickEventHandler onTick = null;
			onTick = (sender, e) =>
			{
				if (!tween.IsComplete)
				{
					tween.Update();
				}
				if (tween.IsComplete)
				{
					Ticker.Instance.Tick -= onTick;
					tweens.Remove(tween);
				}
			};
			Ticker.Instance.Tick += onTick;
		}

		/// <summary>
		/// Stops the tweens SetNextTween runs on target; they make no completion call.
		/// </summary>
		public static void CancelCurrentTweens(DisplayObject target)
		{
			System.Collections.Generic.List<ITween> tweens;
			if (currentTweens.TryGetValue(target, out tweens))
			{
				tweens.ForEach(x => x.IsComplete = true);
			}
		}

		/// <summary>
		/// Takes target's alpha from one value to another over duration seconds after delay seconds.
		/// </summary>
		public static Tween Alpha(DisplayObject target, float from, float to, float delay, float duration, EaseDelegate ease, CompleteDelegate onComplete)
		{
			target.Alpha = from;
			var tween = new Tween(target, duration, new TweenProperties(new { Alpha = to }, delay, ease));
			if (onComplete != null)
				tween.Complete += onComplete;
			return tween;
		}

		/// <summary>
		/// Calls next when tween completes; a tween it returns is run on the same target.
		/// </summary>
		public static void SetNextTween(this Tween tween, System.Func<ITween> next)
		{
			tween.Complete += sender =>
			{
				ITween nextTween = next();
				if (nextTween != null && tween.Target is DisplayObject)
				{
					((DisplayObject)tween.Target).SetNextTween(nextTween, null);
				}
			};
		}

		/// <summary>
		/// The steps Tweens lays along each tween's run, and the alpha fades TweensAlpha queues on each target.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<ITween, System.Collections.Generic.List<TweenStep>> tweenSteps = new System.Collections.Generic.Dictionary<ITween, System.Collections.Generic.List<TweenStep>>();
		private static readonly System.Collections.Generic.Dictionary<DisplayObject, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<float, float>>> alphaQueues = new System.Collections.Generic.Dictionary<DisplayObject, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<float, float>>>();
		private static readonly System.Collections.Generic.Dictionary<DisplayObject, Tween> runningAlphas = new System.Collections.Generic.Dictionary<DisplayObject, Tween>();

		private class TweenStep
		{
			public System.Reflection.PropertyInfo[] Members;
			public float[] From;
			public float[] To;
			public float Duration;
		}

		/// <summary>
		/// Lays a step on the run of tween (a TweenLite): after the steps before it, the target's members named by
		/// properties go to their values over duration seconds; the steps play again on each repeat.
		/// </summary>
		public static void Tweens(this ITween tween, object properties, float duration)
		{
			TweenLite lite = (TweenLite)tween;
			System.Collections.Generic.List<TweenStep> steps;
			if (!tweenSteps.TryGetValue(tween, out steps))
			{
				steps = new System.Collections.Generic.List<TweenStep>();
				tweenSteps[tween] = steps;
				TweenDelegate onUpdate = lite.OnUpdate;
				lite.OnUpdate = (t, param) =>
				{
					RunSteps(lite, steps);
					if (onUpdate != null) onUpdate(t, param);
				};
			}
			System.Reflection.PropertyInfo[] values = properties.GetType().GetProperties();
			TweenStep step = new TweenStep { Members = new System.Reflection.PropertyInfo[values.Length], From = new float[values.Length], To = new float[values.Length], Duration = duration };
			for (int i = 0; i < values.Length; i++)
			{
				step.Members[i] = lite.Target.GetType().GetProperty(values[i].Name);
				step.To[i] = System.Convert.ToSingle(values[i].GetValue(properties));
				TweenStep before = steps.FindLast(x => System.Array.IndexOf(x.Members, step.Members[i]) >= 0);
				step.From[i] = before != null ? before.To[System.Array.IndexOf(before.Members, step.Members[i])] : System.Convert.ToSingle(step.Members[i].GetValue(lite.Target));
			}
			steps.Add(step);
		}

		/// <summary>
		/// The tween (a TweenLite) counts the ticker's time from its next update, not its frames.
		/// </summary>
		public static void SetUseFastTicker(this ITween tween)
		{
			((TweenLite)tween).SetUseFastTicker();
		}

		/// <summary>
		/// Sets the target's members as the steps stand at the tween's current time.
		/// </summary>
		private static void RunSteps(TweenLite tween, System.Collections.Generic.List<TweenStep> steps)
		{
			float time = tween.CurrentTime / 1000f;
			foreach (TweenStep step in steps)
			{
				float ratio = step.Duration > 0 ? System.Math.Min(1f, System.Math.Max(0f, time / step.Duration)) : 1f;
				for (int i = 0; i < step.Members.Length; i++)
					step.Members[i].SetValue(tween.Target, step.From[i] + (step.To[i] - step.From[i]) * ratio);
				if (time < step.Duration)
					break;
				time -= step.Duration;
			}
		}

		/// <summary>
		/// Fades target to alpha over duration seconds once the fades queued on it before have run.
		/// </summary>
		public static void TweensAlpha(this DisplayObject target, float alpha, float duration)
		{
			System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<float, float>> queue;
			if (!alphaQueues.TryGetValue(target, out queue))
			{
				queue = new System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<float, float>>();
				alphaQueues[target] = queue;
			}
			queue.Add(new System.Collections.Generic.KeyValuePair<float, float>(alpha, duration));
			if (queue.Count == 1)
				NextAlpha(target, queue);
		}

		private static void NextAlpha(DisplayObject target, System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<float, float>> queue)
		{
			runningAlphas[target] = target.AlphaTo(queue[0].Key, queue[0].Value, sender =>
			{
				runningAlphas.Remove(target);
				queue.RemoveAt(0);
				if (queue.Count > 0)
					NextAlpha(target, queue);
			});
		}

		/// <summary>
		/// Ends the sequenced tweens of target: the fades TweensAlpha queued and the steps Tweens laid on its tweens.
		/// </summary>
		public static void TweensKill(this DisplayObject target)
		{
			alphaQueues.Remove(target);
			Tween running;
			if (runningAlphas.TryGetValue(target, out running))
			{
				runningAlphas.Remove(target);
				running.Kill();
			}
			foreach (ITween tween in new System.Collections.Generic.List<ITween>(tweenSteps.Keys))
			{
				if (((TweenLite)tween).Target == target)
					tweenSteps[tween].Clear();
			}
		}

		/// <summary>
		/// Fades target to alpha over duration seconds; onComplete runs at the end.
		/// </summary>
		public static Tween AlphaTo(this DisplayObject target, float alpha, float duration, CompleteDelegate onComplete = null)
		{
			var tween = new Tween(target, duration, new TweenProperties(new { Alpha = alpha }));

			if (onComplete != null)
				tween.Complete += onComplete;

			return tween;
		}
	}
}
