using Game;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Movement action whose Run reports Success on every call. Init looks up the blackboard,
    /// character and formation calculation components.
    /// </summary>
    [SequenceBlock("FindNextWaypoint", "Behaviour Tree/Actions/Movement")]
    class BT_Action_FindNextWaypoint : BT_ActionBlock
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_FindNextWaypoint()
        {
        }

        BlackBoardComponent BB;
        CharacterComponent character;
        FormationCalculationComponent formationCalculation;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            BB = context.runtime.GetComponentRecursive<BlackBoardComponent>();
            character = context.runtime.GetComponent<CharacterComponent>();
            formationCalculation = context.runtime.GetComponentRecursive<FormationCalculationComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            result.Return(RunResult.Success);
        }
    }
}
