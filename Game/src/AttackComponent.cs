using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A character's attack orders: the target its AI attacks and where it attacks from, kept on
	/// its blackboard for the tree's attack and move blocks.
	/// </summary>
	[Component("AI/Attack")]
	internal class AttackComponent : Component
	{
		/// <summary>
		/// Attack the target, from the position when one is given (else from where the character
		/// stands).
		/// </summary>
		public void AttackTarget(GameObject target, Vector3? position)
		{
			BlackBoardComponent BB = BlackBoardComponent.GetBBFor(GameObject);
			BB.Set(BlackBoardComponent.Keys.AttackTarget, target);
			if (position != null)
				BB.Set(BlackBoardComponent.Keys.TargetPos, position.Value);
			else
				BB.RemoveKnowledge(BlackBoardComponent.Keys.TargetPos);
		}
	}
}
