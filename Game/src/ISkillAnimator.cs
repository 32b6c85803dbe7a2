namespace Game
{
	/// <summary>
	/// An animator that plays a character's skills (GameMorphemeAnimatorComponent.SkillAnimator):
	/// the skill animation, then its recovery.
	/// </summary>
	public interface ISkillAnimator
	{
		bool CanStartNewSkill { get; }

		bool InSkillRecoveryAnimation { get; }

		void PlayCurrentSkillAnimation(SkillComponent skill);

		void StartRecoveryAnimation(SkillComponent skill, bool canMoveWithoutInterrupting);

		/// <summary>
		/// Raised when the skill's recovery animation ends, with the kind of recovery it was.
		/// </summary>
		event System.EventHandler<RecoveryAnimationType> RecoveryAnimationEnded;
	}
}
