/*
 * Declares a behaviour-tree conditional whose Init caches the runtime's CharacterComponent. Run
 * returns without consulting it.
 */
using Ixtarex.Engine;
using Game;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Conditional whose Run reports Failure on every call.
    /// </summary>
    [SequenceBlock("IsUsingSkill", "Behaviour Tree/Conditionals")]
    class BT_Action_IsUsingSkill : BT_ActionBlock
    {
        CharacterComponent charComp;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_IsUsingSkill()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            charComp = context.runtime.GetComponent<CharacterComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            // Returned without reading charComp or any skill state, so the character never changes
            // the answer.
            result.Return(RunResult.Failure);
        }
    }
}
