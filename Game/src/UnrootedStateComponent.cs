using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Marks a character that died without a ragdoll as unrooted (CharacterAnimatorComponent.OnDeath).
	/// </summary>
	[Component("Character/Unrooted State", false)]
	public class UnrootedStateComponent : Component
	{
	}
}
