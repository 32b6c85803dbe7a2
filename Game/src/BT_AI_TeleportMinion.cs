using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// The behaviour root of the teleporting minion AI.
	/// </summary>
	[Scriptable][Component("AI/Behavior/BT_AI_TeleportMinion")]
	class BT_AI_TeleportMinion : BT_Root
	{
		public BT_AI_TeleportMinion()
		{
			AIType = AIType.TeleportMinion;
		}
	}
}
