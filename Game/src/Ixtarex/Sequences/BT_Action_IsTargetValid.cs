/*
 * Declares a behaviour-tree conditional that caches the blackboard and the character in Init, then
 * returns its fixed result from Run without consulting either.
 */
using Game;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Conditional whose Run reports Success on every call, whatever the blackboard target is.
    /// </summary>
    [SequenceBlock("IsTargetValid", "Behaviour Tree/Conditionals")]
    class BT_Action_IsTargetValid : BT_ActionBlock
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_IsTargetValid()
        {
        }

        Game.BlackBoardComponent BB;
        Game.CharacterComponent charComp;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            // Found recursively, while charComp is taken from the runtime itself.
            BB = context.runtime.GetComponentRecursive<Game.BlackBoardComponent>();
            charComp = context.runtime.GetComponent<Game.CharacterComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            // No check of BB or charComp comes first, so an empty lookup in Init leaves this
            // result unchanged.
            result.Return(RunResult.Success);
        }
    }
}
