/*
 * Movement action that asks the character's NavCharacterWander component for a spawn point and
 * stores it as the blackboard's SpawnPoint. Run reports Failure, leaving the blackboard unchanged,
 * when the character component, the wander component or the spawn point is missing. It reports
 * Success otherwise.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    [SequenceBlock("FindSpawnPoint", "Behaviour Tree/Actions/Movement")]
    class BT_Action_FindSpawnPoint : BT_ActionBlock
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_FindSpawnPoint()
        {
        }

        BlackBoardComponent BB;
        CharacterComponent character;
        /// <summary>
        /// Holds the last point returned. It is overwritten, null included, on each run that
        /// reaches GetSpawnPoint.
        /// </summary>
        GameObject spawnPoint;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            BB = context.runtime.GetComponentRecursive<BlackBoardComponent>();
            character = context.runtime.GetComponent<CharacterComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            if (character == null)
            {
                result.Return(RunResult.Failure);
                return;
            }

            NavCharacterWander navChaWan = character.GameObject.GetComponent<NavCharacterWander>();

            if (navChaWan == null)
            {
                result.Return(RunResult.Failure);
                return;
            }

            spawnPoint = navChaWan.GetSpawnPoint();

            if (spawnPoint == null)
            {
                result.Return(RunResult.Failure);
                return;
            }

            BB.SpawnPoint = spawnPoint;
            result.Return(RunResult.Success);
        }
    }
}
