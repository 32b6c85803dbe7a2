using System.Collections.Generic;
using System.Reflection;
using Ixtarex.Engine.UI.Animation;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Utilities
{
	/// <summary>
	/// Eases one member of a target (named in any case) from a value to another over duration ms, after delay ms.
	/// Its child tweens run with it; its tween node's OnStart is called as it starts (its first update past the delay)
	/// and its OnComplete when it ends.
	/// </summary>
	public class EaseTween : ITween
	{
		private readonly float duration;
		private readonly object target;
		private readonly PropertyInfo property;
		private readonly float from;
		private readonly float to;
		private readonly float delay;
		private readonly EaseDelegate ease;
		private readonly List<ITween> childTweens = new List<ITween>();
		private TweenNode tweenNode;
		private float time;
		private int repeat;
		private bool started;

		public EaseTween(float duration, object target, string property, float from, float to, float delay, EaseDelegate ease)
		{
			this.duration = duration;
			this.target = target;
			this.property = target.GetType().GetProperty(property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			this.from = from;
			this.to = to;
			this.delay = delay;
			this.ease = ease ?? Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone;
		}

		public bool IsComplete { get; set; }

		/// <summary>
		/// How many more times the tween runs again from its start once it ends.
		/// </summary>
		public int Repeat { set { repeat = value; } }
		public float Value { get { float elapsed = System.Math.Max(0, System.Math.Min(time - delay, duration)); return duration > 0 ? (float)ease(elapsed, 0, 1, duration) : 1; } }

		public void AddChildTween(ITween child)
		{
			childTweens.Add(child);
		}

		public void SetTweenNode(TweenNode node)
		{
			tweenNode = node;
		}

		/// <summary>
		/// Moves the member by the ticker's last step, then the children.
		/// </summary>
		public void Update()
		{
			if (IsComplete)
			{
				return;
			}
			time += Ticker.Instance.Dt;
			childTweens.ForEach(x => x.Update());
			if (time < delay)
			{
				return;
			}
			if (!started)
			{
				started = true;
				if (tweenNode != null && tweenNode.OnStart != null)
				{
					tweenNode.OnStart(this, null);
				}
			}
			float elapsed = System.Math.Min(time - delay, duration);
			property.SetValue(target, duration > 0 ? (float)ease(elapsed, from, to - from, duration) : to);
			if (elapsed < duration)
			{
				return;
			}
			if (repeat > 0)
			{
				repeat--;
				time = 0;
				return;
			}
			IsComplete = true;
			if (tweenNode != null && tweenNode.OnComplete != null)
			{
				tweenNode.OnComplete(this, null);
			}
		}
	}
}
