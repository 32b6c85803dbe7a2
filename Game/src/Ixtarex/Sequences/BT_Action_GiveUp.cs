/*
 * AI action whose setters store three settings: a range from spawn, and switches for line of sight
 * and for leaving aggro range. Its Init caches the character, the character's navigation mesh, its
 * area permissions and the blackboard.
 */
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;

namespace Ixtarex.Sequences
{
    [SequenceBlock("GiveUp", "Behaviour Tree/Actions/AI")]
    class BT_Action_GiveUp : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public float OnRangeFromSpawn
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                onRangeFromSpawn = value;
            }
        }

        [BlockPropertyAttribute]
        public bool OnLineOfSight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                onLineOfSight = value;
            }
        }

        [BlockPropertyAttribute]
        public bool OnOutOfAggroRange
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                onOutOfAggroRange = value;
            }
        }

        /// <summary>
        /// The range starts at -2 and both switches start off until the tree sets them.
        /// </summary>
        float onRangeFromSpawn = -2F;
        bool onLineOfSight = false;
        bool onOutOfAggroRange = false;

        CharacterComponent character;
        NavMeshComponent navMesh;
        AreaPermissionComponent areaPermission;
        BlackBoardComponent BB;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_GiveUp()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            character = context.runtime.GetComponent<CharacterComponent>();
            // The navigation mesh is read from the character component, so Init needs a
            // CharacterComponent on the runtime.
            navMesh = character.NavMesh;
            areaPermission = context.runtime.GetComponent<AreaPermissionComponent>();
            BB = context.runtime.GetComponentRecursive<BlackBoardComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
        }
    }
}
