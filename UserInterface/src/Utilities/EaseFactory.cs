/*
 * Turns an EaseType into a TweenMax ease by picking the engine curve at the same position in a
 * fixed table and wrapping it as a function of the tween's 0 to 1 ratio.
 */
using Ixtarex.Engine.UI.Animation.Easing;

namespace UserInterface.Utilities
{
	/// <summary>
	/// Makes a TweenMax ease from the engine's Easing curves.
	/// </summary>
	public static class EaseFactory
	{
		/// <summary>
		/// In the order of EaseType.
		/// </summary>
		static readonly Ixtarex.Engine.UI.Animation.Tween.EaseDelegate[] curves = {
			Linear.EaseNone,
			Quadratic.EaseIn, Quadratic.EaseOut, Quadratic.EaseInOut,
			Cubic.EaseIn, Cubic.EaseOut, Cubic.EaseInOut,
			Quartic.EaseIn, Quartic.EaseOut, Quartic.EaseInOut,
			Quintic.EaseIn, Quintic.EaseOut, Quintic.EaseInOut,
			Sine.EaseIn, Sine.EaseOut, Sine.EaseInOut,
			Exponential.EaseIn, Exponential.EaseOut, Exponential.EaseInOut,
			Circular.EaseIn, Circular.EaseOut, Circular.EaseInOut,
			Back.EaseIn, Back.EaseOut, Back.EaseInOut,
			Elastic.EaseIn, Elastic.EaseOut, Elastic.EaseInOut,
			Bounce.EaseIn, Bounce.EaseOut, Bounce.EaseInOut
		};

		public static TweenMax.EaseDelegate getEase(EaseType type) {
			// The enum's number indexes the table, so both must keep the same order and count (31
			// each); a value outside 0 to 30 throws.
			Ixtarex.Engine.UI.Animation.Tween.EaseDelegate curve = curves[(int)type];
			// Called as (time, start, change, duration), as EaseTween calls it, with start 0,
			// change 1 and duration 1: ratio 0.5 gives the curve's eased fraction at its midpoint.
			return (ratio) => (float)curve(ratio, 0, 1, 1);
		}
	}
}
