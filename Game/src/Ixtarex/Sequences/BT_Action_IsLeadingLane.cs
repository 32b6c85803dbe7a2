/*
 * Declares a behaviour-tree movement block with a configurable buffer zone. Init caches the
 * character and the blackboard and resets isAhead, and Run returns its fixed result without using
 * any of them.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Movement action whose Run reports Failure on every call.
    /// </summary>
    [SequenceBlock("IsLeadingLane", "Behaviour Tree/Actions/Movement")]
    class BT_Action_IsLeadingLane : BT_ActionBlock
    {
        CharacterComponent character;
        BlackBoardComponent BB;
        bool isAhead = false;

        [BlockPropertyAttribute]
        public float BufferZone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.bufferZone = value;
            }
        }

        /// <summary>
        /// Stays 0 unless BufferZone is set. The setter stores the value as given, with no squaring
        /// and no range check.
        /// </summary>
        float bufferZone = 0;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_IsLeadingLane()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            character = context.runtime.GetComponent<CharacterComponent>();
            // Searched recursively, unlike the character, which comes from the runtime alone.
            BB = context.runtime.GetComponentRecursive<BlackBoardComponent>();
            // Reset in Init as well as at declaration, so every Init starts with isAhead false.
            isAhead = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            // Neither the input connection nor the context affects this result.
            result.Return(RunResult.Failure);
        }
    }
}
