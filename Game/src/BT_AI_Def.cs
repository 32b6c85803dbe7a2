using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// The behaviour root of the defensive AI.
	/// </summary>
	[Scriptable][Component("AI/Behavior/BT_AI_Def")]
	class BT_AI_Def : BT_Root
	{
		public BT_AI_Def()
		{
			AIType = AIType.Defensive;
		}
	}
}
