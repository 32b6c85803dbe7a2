/*
 * Raises the character's experiment_StopAutoAttack flag each time it runs. This block only sets
 * the flag and never clears it.
 */
using Ixtarex.Logs;
using Ixtarex.Engine;

namespace Ixtarex.Sequences
{
    [SequenceBlockAttribute("Stop Auto attack", "Behaviour Tree/Actions/Combat")]
    class BT_Action_StopAutoAttack : BT_ActionBlock
    {
        Game.CharacterComponent character;

        public BT_Action_StopAutoAttack()
            : base()
        {
        }

        public override void Init(IScriptContext context)
        {
            // The character is resolved once at Init. If it is missing, every later Run logs an
            // error instead of setting the flag.
            character = context.requestOptionalGameObjectComponent<Game.CharacterComponent>();
        }

        /// <summary>
        /// Sets the character's stop-auto-attack flag and succeeds. Without a character it only
        /// logs and reports no result.
        /// </summary>
        public override void Run(Connection input, IScriptContext context, RunResult result)
        {
            if (character == null)
            {
                DebugLogger.LogError("BT_Action_StopAutoAttack: No CharacterComponent!");
            }
            else
            {
                character.experiment_StopAutoAttack = true;
                result.HandleResult();
            }
        }
    }
}
