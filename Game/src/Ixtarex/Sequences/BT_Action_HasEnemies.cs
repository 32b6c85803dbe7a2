/*
 * Combat action that stores a minimum and a maximum delay, both 0 by default. Init caches the
 * character component found recursively from the runtime, and Run reports Success on every call.
 */
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Game;

namespace Ixtarex.Sequences
{
    [SequenceBlock("Has enemies", "Behaviour Tree/Actions/Combat")]
    class BT_Action_HasEnemies : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public float MinDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                minDelay = value;
            }
        }

        [BlockPropertyAttribute]
        public float MaxDelay
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                maxDelay = value;
            }
        }

        float minDelay = 0f;
        float maxDelay = 0f;

        CharacterComponent charComp;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_HasEnemies()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            // The lookup is recursive here, while the other actions take the character component
            // directly from the runtime.
            charComp = context.runtime.GetComponentRecursive<CharacterComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            result.Return(RunResult.Success);
        }
    }
}
