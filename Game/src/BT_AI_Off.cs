using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// The behaviour root of the offensive AI.
	/// </summary>
	[Scriptable][Component("AI/Behavior/BT_AI_Off")]
	class BT_AI_Off : BT_Root
	{
		public BT_AI_Off()
		{
			AIType = AIType.Offensive;
		}
	}
}
