using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// The behaviour root of the champion (player's automatic mode) AI.
	/// </summary>
	[Scriptable][Component("AI/Behavior/BT_AI_Player")]
	class BT_AI_Player : BT_Root
	{
		public BT_AI_Player()
		{
			AIType = AIType.Champion;
		}
	}
}
