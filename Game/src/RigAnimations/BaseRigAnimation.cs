namespace Game.RigAnimations
{
	/// <summary>
	/// A procedural animation of a character's rig, kept by its CharacterAnimatorComponent
	/// (AddRigAnimation).
	/// </summary>
	public abstract class BaseRigAnimation
	{
	}
}
