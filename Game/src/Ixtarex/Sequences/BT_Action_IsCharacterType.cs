/*
 * Declares a behaviour-tree conditional block. Init caches the runtime's CharacterComponent, and
 * Run returns its fixed result without reading that component or the configured type.
 */
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Diagnostics;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Conditional whose Run reports Failure on every call. The type to test stays Champion until
    /// characterType is set.
    /// </summary>
    [SequenceBlock("IsCharacterType", "Behaviour Tree/Conditionals")]
    class BT_Action_IsCharacterType : BT_ActionBlock
    {
        CharacterComponent character;

        /// <summary>
        /// Holds whatever the characterType property last wrote. The property has only a setter, so
        /// this value cannot be read back through it.
        /// </summary>
        CharacterType targetCharacterType;

        [BlockPropertyAttribute]
        public CharacterType characterType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.targetCharacterType = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_IsCharacterType()
        {
            targetCharacterType = CharacterType.Champion;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            // Taken from the runtime only, not searched recursively. Run does not use it.
            character = context.runtime.GetComponent<CharacterComponent>();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            result.Return(RunResult.Failure);
        }
    }
}
