/*
 * Compares the string stored under a chosen blackboard key with the block's Value, and reports its
 * result through HandleResult with no arguments when they match. Init resolves the blackboard
 * once.
 */
using System.Text;
using Ixtarex.Logs;
using Ixtarex.Engine;
namespace Ixtarex.Sequences
{
    [SequenceBlockAttribute("TestKey", "Behaviour Tree/Blackboard")]
    class BT_Action_TestKeyInBB : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public Game.BlackBoardComponent.Keys Key { set { key = value; } }
        Game.BlackBoardComponent.Keys key;

        [BlockPropertyAttribute]
        public string Value { set { value_s = value; } }
        string value_s;

        Game.BlackBoardComponent BB;

        public BT_Action_TestKeyInBB()
            : base()
        {
            // Key defaults to None, and Run does not reject None: it compares whatever GetString
            // returns for that key.
            key = Game.BlackBoardComponent.Keys.None;
            value_s = "";
        }

        public override void Init(IScriptContext context)
        {
            BB = context.requestOptionalGameObjectComponent<Game.BlackBoardComponent>();
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            // C# == on strings compares their contents. A mismatch, or an owner without a
            // blackboard, logs a warning and fails.
            if ((BB != null) && (BB.GetString(key) == value_s))
            {
                result.HandleResult();
                return;
            }

            // The same warning is logged for a missing blackboard and for a mismatch.
            Ixtarex.Log.Warning("This is not happening");
            result.HandleResult(false, null, null);
        }
    }
}
