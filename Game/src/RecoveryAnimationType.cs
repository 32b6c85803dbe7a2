namespace Game
{
	/// <summary>
	/// How a skill's recovery animation ends or can be left (SkillComponent.RecoveryAnimationType,
	/// the animators' RecoveryAnimationEnded event).
	/// </summary>
	public enum RecoveryAnimationType
	{
		None,
		Interruptible,
		NonInterruptible,
		Complete,
		RegainMovement,
		OutOfAnimatorControl
	}
}
