using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
	/// <summary>
	/// The behaviour root of the golem AI.
	/// </summary>
	[Scriptable][Component("AI/Behavior/BT_AI_Golem")]
	class BT_AI_Golem : BT_Root
	{
		public BT_AI_Golem()
		{
			AIType = AIType.GolemH;
		}
	}
}
