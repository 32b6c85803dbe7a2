/*
 * Blackboard block registered as "CopyKnowledge". Its InputName and OuputName properties each pick
 * a key from the blackboard's key set. It also holds a blackboard reference and a dictionary
 * mapping strings to game objects.
 */
using System.Collections.Generic;

using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Ixtarex.Sequences
{
	[SequenceBlock("CopyKnowledge", "Behaviour Tree/Blackboard")]
	class BT_Action_CopyKnowledge : BT_ActionBlock
	{
		[BlockProperty]
		public Game.BlackBoardComponent.Keys InputName { set {} }
		Game.BlackBoardComponent.Keys inputName;

		[BlockProperty]
		public Game.BlackBoardComponent.Keys OuputName { set {} }
		Game.BlackBoardComponent.Keys outputName;

		Game.BlackBoardComponent BB;

		Dictionary<string, GameObject> dicoNameGameObject;

		public BT_Action_CopyKnowledge() { }

		public override void Init(IScriptContext context) { }
		public override void Run(Connection input, IScriptContext context, RunResult result) { }
	}
}
