/*
 * Movement action that stores its distance settings as squares. Init caches the blackboard,
 * character, formation and main character manager components and resets the blackboard's
 * IsBehindPlayer flag, and Run reports Failure on every call.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Engine.UI.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
    [SequenceBlock("IsBehindPlayer", "Behaviour Tree/Actions/Movement")]
    class BT_Action_IsBehindPlayer : BT_ActionBlock
    {
        BlackBoardComponent BB;
        CharacterComponent character;
        FormationCalculationComponent formationCalculation;
        MainCharacterManagerComponent mainCharacterManager;

        bool isBehind = true;

        /// <summary>
        /// Each setter squares its value, so the fields hold squared distances; an arrived distance
        /// of 3, for example, is kept as 9.
        /// </summary>
        [BlockPropertyAttribute]
        public float arrivedDistance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                arrivedDistanceSqr = (value * value);
            }
        }

        [BlockPropertyAttribute]
        public float playerMeleeLeadingDistance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                playerMeleeLeadingDistanceSQR = (value * value);
            }
        }

        [BlockPropertyAttribute]
        public float playerRangedLeadingDistance
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                playerRangedLeadingDistanceSqr = (value * value);
            }
        }

        [BlockPropertyAttribute]
        public float deadZone
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                deadZoneSqr = (value * value);
            }
        }

        float arrivedDistanceSqr = 0;

        float playerMeleeLeadingDistanceSQR = 0;

        float playerRangedLeadingDistanceSqr = 0;

        /// <summary>
        /// The dead zone defaults to 4 squared units, a distance of 2. The other squares stay 0
        /// until set.
        /// </summary>
        float deadZoneSqr = 4;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BT_Action_IsBehindPlayer()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Init(IScriptContext context)
        {
            BB = context.runtime.GetComponentRecursive<BlackBoardComponent>();
            character = context.runtime.GetComponent<CharacterComponent>();
            formationCalculation = context.runtime.GetComponentRecursive<FormationCalculationComponent>();
            // The manager is taken from the application world's root, with the boolean argument
            // set, not from this runtime.
            mainCharacterManager = GameApplication.Instance.World.Root.GetComponent<MainCharacterManagerComponent>(true);

            // false by default, fixes abilities that reused and already behind player stoping movement
            BB.IsBehindPlayer = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Run(Connection input, IScriptContext context, Ixtarex.Sequences.RunResult result)
        {
            result.Return(RunResult.Failure);
        }
    }
}
