using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Utilities
{
	/// <summary>
	/// The half of TweenMax that reads its settings, starts it and runs its tint.
	/// </summary>
	public partial class TweenMax : AbstractTween
	{
		/// <summary>
		/// A TweenMax ease: the eased ratio for a ratio of the run (0 to 1).
		/// </summary>
		public delegate float EaseDelegate(float ratio);

		/// <summary>
		/// A tween set up through its members (target, duration, the position it runs between, its
		/// completion) before it begins.
		/// </summary>
		public TweenMax() {
		}

		/// <summary>
		/// The position the tween runs from and to (a glow's offset, say).
		/// </summary>
		public float positionInit;
		public float positionEnd;

		/// <summary>
		/// The tween leaves the running tweens once complete.
		/// </summary>
		public bool removeTweenOnComplete;

		/// <summary>
		/// Starts a tween of target's properties named in vars, over duration seconds.
		/// </summary>
		public static TweenMax To(DisplayObject target, float duration, object vars) {
			return new TweenMax(target, (int)(duration * 1000), vars, false, NO_TAG, null);
		}

		/// <summary>
		/// Tweens no property (of a blank sprite): calls onUpdate with each step's param and
		/// onComplete once duration seconds have passed.
		/// </summary>
		public static TweenMax To(float duration, TweenDelegate onComplete, Ixtarex.Engine.UI.Animation.Tween.DelayedDelegate onUpdate) {
			TweenMax tween = new TweenMax(new Sprite(), (int)(duration * 1000), null, false, NO_TAG, null);
			tween.OnComplete = onComplete;
			tween.OnUpdate = (t, param) => onUpdate(param);
			return tween;
		}

		/// <summary>
		/// Starts a tween of target's properties named in vars, over duration seconds (a target that is
		/// no display object, as 0, makes it a timer); onComplete then runs with its param, onUpdate on
		/// its steps. The tween runs backwards with isBackward, ends the tweens of its cancellation
		/// token and carries the tag.
		/// </summary>
		public static TweenMax To(object target, double duration, object vars, TweenDelegate onComplete, object onCompleteParam = null, TweenDelegate onUpdate = null, bool isBackward = false, object cancellationToken = null, int tagNum = NO_TAG) {
			TweenMax tween = new TweenMax(target as DisplayObject ?? new Sprite(), (int)(duration * 1000), vars, isBackward, tagNum, cancellationToken);
			tween.OnComplete = onComplete;
			tween.OnCompleteParam = onCompleteParam;
			tween.OnUpdate = onUpdate;
			return tween;
		}

		/// <summary>
		/// Tweens no property (of a blank sprite): its position runs from one value to the other over
		/// duration seconds, onUpdate called on its steps (its Ratio tells how far it has come).
		/// </summary>
		public static TweenMax To(double from, double to, object vars, TweenDelegate onUpdate, double duration) {
			TweenMax tween = new TweenMax(new Sprite(), (int)(duration * 1000), vars, false, NO_TAG, null);
			tween.positionInit = (float)from;
			tween.positionEnd = (float)to;
			tween.OnUpdate = onUpdate;
			return tween;
		}

		/// <summary>
		/// Kills the tweens of target, as KillAllByTag does those of a tag.
		/// </summary>
		public static void KillAllByTarget(DisplayObject target) {
			foreach (var item in tweens) {
				var t = item as TweenMax;
				if (t != null && t.Target == target) {
					item.IsComplete = true;
				}
			}
		}

		/// <summary>
		/// Reads the member called name of vars; false when it has none or it is not a T.
		/// </summary>
		private static bool HandleIDEvent<T>(object vars, string name, out T value) {
			value = default(T);
			foreach (var n in ReflectionUtilities.FindArrayProperties(vars)) {
				if (n.Name != name) continue;
				object val = n.GetValue(vars);
				if (val is T) {
					value = (T) val;
					return true;
				}
				if (val is System.IConvertible && typeof(System.IConvertible).IsAssignableFrom(typeof(T)) && !typeof(T).IsEnum) {
					value = (T) System.Convert.ChangeType(val, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
					return true;
				}
				return false;
			}
			return false;
		}

		#region tint phase
		/// <summary>
		/// A tint's red, green and blue, 0 to 1 each.
		/// </summary>
		class PhaseTint {
			float r, g, b;
			public float GetR() { return r; }
			public float GetG() { return g; }
			public float GetB() { return b; }
			public void SetR(float value) { r = value; }
			public void SetG(float value) { g = value; }
			public void SetB(float value) { b = value; }
		}

		PhaseTint phaseTint;
		PhaseTint beginPhaseTint;

		/// <summary>
		/// The tint reached so far.
		/// </summary>
		PhaseTint GetPhaseTint() {
			if (phaseTint == null) phaseTint = new PhaseTint();
			return phaseTint;
		}

		/// <summary>
		/// The tint the run starts from: none at first, the other end on a yoyo repeat.
		/// </summary>
		PhaseTint GetBeginPhaseTint() {
			if (beginPhaseTint == null) beginPhaseTint = new PhaseTint();
			return beginPhaseTint;
		}

		/// <summary>
		/// Moves the tint to the tween's ratio.
		/// </summary>
		private void ChangePhase() {
			ChangeTintFactor(Ratio);
		}

		/// <summary>
		/// A yoyo repeat: the tint runs back to where it began, and the colour matrix is set again.
		/// </summary>
		private void RefreshColorMatricFilter() {
			PhaseTint begin = GetBeginPhaseTint();
			float r = begin.GetR(), g = begin.GetG(), b = begin.GetB();
			begin.SetR(tintR);
			begin.SetG(tintG);
			begin.SetB(tintB);
			tintR = r;
			tintG = g;
			tintB = b;
			SetColorMatrix(Target, brightness / 100, contrast / 100, saturation / 100);
		}
		#endregion tint phase

		/// <summary>
		/// A yoyo repeat: the property runs back from its end to its start.
		/// </summary>
		private void ChangeStartEndValue(TweenPropertyInfo x) {
			x.StartValue += x.EndValue;
			x.EndValue = -x.EndValue;
		}

		/// <summary>
		/// After a Bezier step, alpha and rotation keep to their straight run.
		/// </summary>
		private void ChangeAlpha() {
			ChangeStraight("Alpha");
		}

		private void ChangeRotation() {
			ChangeStraight("Rotation");
		}

		private void ChangeStraight(string propertyName) {
			foreach (var x in list_tpi) {
				if (x.PropertyName != propertyName) continue;
				float value = x.StartValue + Ratio * x.EndValue;
				x.PropertyInfo.SetValue(Target, System.Convert.ChangeType(value, x.PropertyInfo.PropertyType), null);
			}
		}
	}
}
