/*
 * Each run copies fixed values from the block's properties onto the character's input writer:
 * Forward and Turn as floats, and Attack1 as the AutoAttack bool. Each value is paired with its
 * own Set flag, and Init resolves the input component once for all later runs.
 */
using Ixtarex.Logs;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    /// <summary>
    /// Writes only the input channels whose Set flag is on, and leaves the others as previous
    /// blocks left them.
    /// </summary>
    [SequenceBlockAttribute("SetInput", "Behaviour Tree/Actions")]
    class BT_Action_SetInput : BT_ActionBlock
    {
        [BlockPropertyAttribute]
        public bool ForwardSet { set { forwardSet = value; } }
        /// <summary>
        /// With ForwardSet false, Forward is ignored whatever its value. With ForwardSet true, a
        /// Forward of 0 is written and halts forward input.
        /// </summary>
        bool forwardSet;
        [BlockPropertyAttribute]
        public float Forward { set { forward = value; } }
        float forward;

        [BlockPropertyAttribute]
        public bool TurnSet { set { turnSet = value; } }
        bool turnSet;
        [BlockPropertyAttribute]
        public float Turn { set { turn = value; } }
        float turn;

        [BlockPropertyAttribute]
        public bool Attack1Set { set { attack1Set = value; } }
        bool attack1Set;
        [BlockPropertyAttribute]
        public bool Attack1 { set { attack1 = value; } }
        /// <summary>
        /// Attack1 goes to the writer's AutoAttack channel, so false switches auto-attack off, but
        /// only while Attack1Set is true.
        /// </summary>
        bool attack1;

        Game.CharacterInputComponent charInput;

        /// <summary>
        /// All Set flags start false, so a block with no properties configured writes nothing.
        /// </summary>
        public BT_Action_SetInput()
            : base()
        {
            forwardSet = false;
            forward = 0.0f;
            turnSet = false;
            turn = 0.0f;
            attack1Set = false;
            attack1 = false;
        }

        public override void Init(IScriptContext context)
        {
            charInput = context.requestOptionalGameObjectComponent<Game.CharacterInputComponent>();
            // A missing component is only logged here. Run tests charInput again and returns
            // before any write.
            if (charInput == null)
            {
                DebugLogger.LogError("BT_Action_SetInput: CharacterInputComponent Not Found!");
            }
        }

        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (charInput == null)
            {
                result.HandleResult(false, null, null);
                return;
            }

            // The three writes are independent, and each touches a different channel, so any mix
            // of flags gives the same outcome in any order.
            if (forwardSet == true)
            {
                charInput.Writer.Forward = forward;
            }

            if (turnSet == true)
            {
                charInput.Writer.Turn = turn;
            }

            if (attack1Set == true)
            {
                charInput.Writer.AutoAttack = attack1;
            }

            // Always reports failure, including when the input component is missing.
            result.HandleResult(false, null, null);
        }
    }
}
