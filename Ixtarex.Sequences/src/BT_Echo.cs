/*
 * A behaviour tree action that writes its Text property to the console and always reports success.
 */
using System;
using Ixtarex.Util;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Log", "Behaviour Tree/Actions/Debug")]
    public class BT_Echo : BT_ActionBlock
    {
        string text;

        [BlockProperty]
        public string Text { set { text = value; } }

        public BT_Echo()
            : base()
        {
        }

        public override void Run(Connection input, IScriptContext context, Sequences.RunResult result)
        {
            // If Text was never set, this prints an empty line.
            Console.WriteLine(text);
            SetResult(result, BehaviorTreeFlowResult.Success);
        }
    }
}
