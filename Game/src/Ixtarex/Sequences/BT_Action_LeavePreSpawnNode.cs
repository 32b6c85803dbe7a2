/*
 * Pre-spawn action that caches the character, its animator and the blackboard in Init, and reports
 * Success at once on every run.
 */
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Leave Pre-spawn Node", "Behaviour Tree/Actions/PreSpawn")]
    class BT_Action_LeavePreSpawnNode : BT_ActionBlock
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_LeavePreSpawnNode()
        {
        }

        CharacterComponent charComp;
        CharacterAnimatorComponent characterAnimator;
        BlackBoardComponent BB;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            charComp = context.runtime.GetComponent<CharacterComponent>();
            // The animator is read from the character component's GameObject, so Init needs a
            // CharacterComponent on the runtime.
            characterAnimator = charComp.GameObject.GetComponent<CharacterAnimatorComponent>();
            BB = context.runtime.GetComponentRecursive<BlackBoardComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            result.Return(RunResult.Success);
            return;
        }
    }
}
