/*
 * Conditional block that names a blackboard key, MainTarget unless set otherwise. Init caches the
 * character, navigation query, navigation mesh, area permission and blackboard components, and Run
 * reports Success on every call.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    [SequenceBlock("HasLineOfSight", "Behaviour Tree/Conditionals")]
    class BT_Action_HasLineOfSight : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public Game.BlackBoardComponent.Keys Target
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                target = value;
            }
        }

        private Game.BlackBoardComponent.Keys target = Game.BlackBoardComponent.Keys.MainTarget;
        private BlackBoardComponent BB;
        CharacterComponent character;
        NavQueryComponent navQ;
        NavMeshComponent navMesh;
        AreaPermissionComponent areaPermission;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_HasLineOfSight()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            Game.BlackBoardComponent blackboard = context.runtime.GetComponentRecursive<Game.BlackBoardComponent>();
            character = context.runtime.GetComponent<CharacterComponent>();
            navQ = context.runtime.GetComponentRecursive<NavQueryComponent>();
            BB = context.runtime.GetComponentRecursive<BlackBoardComponent>();
            // character.NavMesh needs a CharacterComponent on the runtime itself. The blackboard
            // is fetched twice, once into a local used only for the check below.
            navMesh = character.NavMesh;
            areaPermission = context.runtime.GetComponent<AreaPermissionComponent>();

            // The key is read at Init time. A missing GameObject is only logged as an error, and
            // Init still completes.
            if (blackboard.GetGameObject(target) == null)
            {
                Ixtarex.Log.Error("Blackboard has no " + target + " set.");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            result.Return(RunResult.Success);
        }
    }
}
