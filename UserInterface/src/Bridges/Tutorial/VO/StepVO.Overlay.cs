using Game;
using Ixtarex.Engine;

namespace UserInterface.Bridges.Tutorial.VO
{
    /// <summary>
    /// What TutorialManager reads of a step beside the step's data: its kind, its exit types, and how
    /// the overlay treats touches, the blocker and the skill animation while it runs.
    /// </summary>
    public partial class StepVO
    {
        /** Step types **/
        public const string TYPE_INPUT = "Input";
        public const string TYPE_TIME_OUT = "TimeOut";
        public const string TYPE_RECEIVE_EVENT = "ReceiveEvent";

        /// <summary>
        /// Exit types, spelled as the step data spells them (TutorialBridge.EXIT_TYPE_*).
        /// </summary>
        public const string EXIT_TYPE_CLICK = "ClickTarget";
        public const string EXIT_TYPE_SELECT = "ListSelect";
        public const string EXIT_TYPE_COUNTDOWN = "Timeout";
        public const string EXIT_TYPE_INTERRUPT = "Interrupt";
        public const string EXIT_TYPE_WAIT = "Wait";

        public const string CONDITION_BATTLE_END = "BattleEnd";

        /// <summary>
        /// What the HUD does with a target while the step runs: shows it, or locks it.
        /// </summary>
        public const string ACTION_DISPLAY = "Display";
        public const string ACTION_ONLOCK = "OnLock";

        private TutorialTarget _tutorialTarget;

        /// <summary>
        /// A game command step waits for its command's answer; a step that exits on a time-out
        /// waits for its duration; any other step waits for the player's input.
        /// </summary>
        public string type
        {
            get
            {
                if (_row is GameCmd)
                    return TYPE_RECEIVE_EVENT;

                return _exitType == EXIT_TYPE_COUNTDOWN ? TYPE_TIME_OUT : TYPE_INPUT;
            }
        }

        /// <summary>
        /// The step's second text; "-1" when it has none.
        /// </summary>
        public string subtextKey { get; set; } = "-1";

        /// <summary>
        /// When touches are swallowed: 1 before the step is ready, 2 once it is ready, 3 in both.
        /// </summary>
        public int touchLockCut { get; set; }

        /// <summary>
        /// The champion whose skill animation the step plays; -1 for none.
        /// </summary>
        public int skillAnimation { get; set; } = -1;

        public bool interruptable { get; set; }

        /// <summary>
        /// The blocker hides the rest of the screen unless the step allows other interactions.
        /// </summary>
        public bool showBlocker
        {
            get { return !_allowInteractions; }
        }

        /// <summary>
        /// Where the tip goes, and where a HUD target is put once the step is done.
        /// </summary>
        public Vector2 targetPos { get; set; }

        /// <summary>
        /// The game condition the step waits for; empty for none.
        /// </summary>
        public string conditionType { get; set; } = string.Empty;

        /// <summary>
        /// The target of the step's TargetID, made once; null when the step names none.
        /// </summary>
        public TutorialTarget TutorialTarget
        {
            get
            {
                if (_targetID == null)
                    return null;

                if (_tutorialTarget == null)
                    _tutorialTarget = new TutorialTarget(_targetID);

                return _tutorialTarget;
            }
        }
    }
}
