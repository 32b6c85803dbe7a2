using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// The behaviour root of the minion AI.
	/// </summary>
	[Scriptable][Component("AI/Behavior/BT_AI_Min")]
	class BT_AI_Min : BT_Root
	{
		public BT_AI_Min()
		{
			AIType = AIType.Minion;
		}
	}
}
