using System.Collections.Generic;
using System.Reflection;
using Ixtarex.Engine.UI.Flash.Display;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Utilities
{
	/// <summary>
	/// Eases members of one target, each to its value over its own duration (ms), all together once started; made by
	/// TweenFactory.CreateTween.
	/// </summary>
	public class MemberTween : ITween
	{
		private readonly EaseDelegate ease;
		private readonly List<EaseTween> members = new List<EaseTween>();
		private object target;

		public MemberTween(EaseDelegate ease)
		{
			this.ease = ease;
		}

		public bool IsComplete { get; set; }

		public int Repeat { set { members.ForEach(x => x.Repeat = value); } }

		public float Value { get { return members.Count > 0 ? members[0].Value : 1f; } }

		public void SetTarget(object target)
		{
			this.target = target;
		}

		/// <summary>
		/// The target's member (named in any case) goes from its value now to the given one over duration ms, eased as
		/// given or as the tween's type.
		/// </summary>
		public void Add<T>(string member, T to, float duration, EaseDelegate ease = null)
		{
			PropertyInfo property = target.GetType().GetProperty(member, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			float from = System.Convert.ToSingle(property.GetValue(target));
			members.Add(new EaseTween(duration, target, member, from, System.Convert.ToSingle(to), 0, ease ?? this.ease));
		}

		/// <summary>
		/// Runs the tween on its target, on each tick until its members are done.
		/// </summary>
		public void Start()
		{
			((DisplayObject)target).SetNextTween(this, null);
		}

		public void Update()
		{
			members.ForEach(x => x.Update());
			if (members.TrueForAll(x => x.IsComplete))
			{
				IsComplete = true;
			}
		}
	}

	/// <summary>
	/// The steps of a tween TweenFactory.CreateTween made, and its end.
	/// </summary>
	public static class MemberTweens
	{
		public static void SetTarget(this ITween tween, object target)
		{
			((MemberTween)tween).SetTarget(target);
		}

		public static void Add<T>(this ITween tween, string member, T to, float duration, EaseDelegate ease = null)
		{
			((MemberTween)tween).Add(member, to, duration, ease);
		}

		public static void Start(this ITween tween)
		{
			((MemberTween)tween).Start();
		}

		/// <summary>
		/// Ends the tween where it stands.
		/// </summary>
		public static void Destroy(this ITween tween)
		{
			tween.IsComplete = true;
		}
	}
}
