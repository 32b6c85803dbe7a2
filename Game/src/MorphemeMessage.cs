namespace Game
{
	/// <summary>
	/// Messages the character animator sends to its Morpheme network. A message is sent by its
	/// name: CharacterAnimatorComponent.GetMessageID looks the name up in the loaded network.
	/// Each message names the animation graph it is valid in ("Any": every graph).
	/// </summary>
	public enum MorphemeMessage
	{
		/// <summary>No message: the default of an unset field.</summary>
		Invalid = 0,
		[ValidAnimationState("Any")] None,
		[ValidAnimationState("Any")] Dummy,
		[ValidAnimationState("Any")] START,
		[ValidAnimationState("Any")] STOP,
		[ValidAnimationState("Any")] Idle,
		[ValidAnimationState("Any")] MOVE,
		[ValidAnimationState("Any")] NextMove,
		[ValidAnimationState("Any")] canTransToMove,
		[ValidAnimationState("Any")] Attack,
		[ValidAnimationState("Any")] idleToCastSpell1,
		[ValidAnimationState("Any")] Hurt,
		[ValidAnimationState("Any")] Shake,
		[ValidAnimationState("Any")] Stun,
		[ValidAnimationState("Any")] Knockback,
		[ValidAnimationState("Any")] Knockup,
		[ValidAnimationState("Any")] Dead,
		[ValidAnimationState("Any")] ChangeWeapon,
		[ValidAnimationState("Any")] Scale_Performance_12
	}

	/// <summary>
	/// Control parameters of the character's Morpheme network, looked up by name
	/// (CharacterAnimatorComponent.GetControlParameterID).
	/// </summary>
	public enum MorphemeID
	{
	}

	/// <summary>
	/// The animation state graph a character is in.
	/// </summary>
	public enum MorphemeCharacterState
	{
		GameplayIdle = 0
	}
}
