/*
 * A tower's animator, which reuses CharacterAnimatorComponent unchanged and only adds its
 * component and scripting attributes.
 */
using Game.Character;
using Ixtarex.Engine;
using Seq = Ixtarex.Sequences;

namespace Game
{
	[Seq.ScriptableAttribute]
	[Component("Character/MOBA Tower Animator", false)]
	internal class MOBATowerAnimatorComponent : CharacterAnimatorComponent
	{
	}
}
