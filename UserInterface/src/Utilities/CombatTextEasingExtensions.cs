using Game;
using Ixtarex.Engine.UI.Animation.Easing;

namespace UserInterface.Utilities
{
	/// <summary>
	/// The engine's easing curve of a combat text table's ease type (each family eased out, as combat texts slow down at
	/// their end); Linear for None.
	/// </summary>
	public static class CombatTextEasingExtensions
	{
		public static Ixtarex.Engine.UI.Animation.Tween.EaseDelegate ToEaseDelegate(this CombatTextEasingTypes type)
		{
			switch (type)
			{
				case CombatTextEasingTypes.Sine: return Sine.EaseOut;
				case CombatTextEasingTypes.Quadratic: return Quadratic.EaseOut;
				case CombatTextEasingTypes.QuadEaseOut: return Quadratic.EaseOut;
				case CombatTextEasingTypes.DefaultQuad: return Quadratic.EaseInOut;
				case CombatTextEasingTypes.Cubic: return Cubic.EaseOut;
				case CombatTextEasingTypes.Quartic: return Quartic.EaseOut;
				case CombatTextEasingTypes.Quintic: return Quintic.EaseOut;
				case CombatTextEasingTypes.Exponential: return Exponential.EaseOut;
				case CombatTextEasingTypes.Circular: return Circular.EaseOut;
				case CombatTextEasingTypes.Back: return Back.EaseOut;
				case CombatTextEasingTypes.Elastic: return Elastic.EaseOut;
				case CombatTextEasingTypes.Bounce: return Bounce.EaseOut;
				default: return Linear.EaseNone;
			}
		}
	}
}
