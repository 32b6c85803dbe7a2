/*
 * AI action registered as "FactionSwap". Its NewFaction editor property is a string backed by a
 * private field and sits beside a character component reference.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Game;

namespace Ixtarex.Sequences
{
    [SequenceBlock("FactionSwap", "Behaviour Tree/Actions/AI")]
    class BT_Action_FactionSwap : BT_ActionBlock
    {
        [BlockProperty]
        public string NewFaction { set {} }
        string newFaction;

        CharacterComponent character;

        public BT_Action_FactionSwap() { }

        public override void Init(IScriptContext context) { }
        public override void Run(Connection input, IScriptContext context, RunResult result) { }
    }
}
