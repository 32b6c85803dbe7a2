using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A part of a skill that acts over time (the skill itself and its effect components). The
	/// skill asks its effects whether one is still at work before it may finish.
	/// </summary>
	public interface ISkillEffect
	{
		/// <summary>
		/// True while the effect still acts (a projectile flies, a zone lasts, a movement runs).
		/// </summary>
		bool EffectInProgress { get; }
	}
}
