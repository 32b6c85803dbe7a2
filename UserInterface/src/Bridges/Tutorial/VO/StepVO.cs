/*
 * Turns one tutorial step row into a step value object. CommandDelegate is the callback type for a
 * step's game command, which receives the command arguments. The constructor reads the row by its
 * runtime type: GameCmd rows give the command, UICmd rows give target, timing, text, exit,
 * tracking and reward settings, and HUDCmd rows give hidden and locked target ids. For other rows
 * these values fall back to field defaults, except Duration, which becomes -1. TutorialVO creates
 * one per step and then sets StepIndex and TutorialID. Most properties are write-only; list index,
 * duration, highlight, text id and exit type and param can be read back.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Game;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine;

namespace UserInterface.Bridges.Tutorial.VO
{
    /// <summary>
    /// The game command a step runs, called with the step's command arguments.
    /// </summary>
    public delegate void CommandDelegate(string[] args);

    public partial class StepVO : VariableObject
    {
        /** Private vars **/
        private bool _isHUDStep;
        /// <summary>
        /// Recomputed every time Command is set, from the type of _row rather than from the command
        /// text.
        /// </summary>
        private bool _isUICmd;
        private int _stepIndex;
        private string _tutorialID;

        private string _targetID;
        /// <summary>
        /// -1 is the default and is kept when the row is not a UICmd.
        /// </summary>
        private int _listTargetIndex = -1;
        /// <summary>
        /// Defaults to true, and stays true for rows that are not UICmd.
        /// </summary>
        private bool _allowInteractions = true;
        /// <summary>
        /// -1 means no duration, matching TutorialBridge.DURATION_NONE.
        /// </summary>
        private float _duration;
        private bool _highlightTarget = true;

        private string _textStrId;
        private string _rawTextPosition;
        /// <summary>
        /// Set separately from the raw string; the constructor fills only _rawTextPosition.
        /// </summary>
        private string[] _textPosition;

        private string _exitType;
        private object _exitParam;

        /// <summary>
        /// Stays null unless the row is a GameCmd.
        /// </summary>
        private string _command = null;
        private string[] _commandArgs = null;
        /// <summary>
        /// Only set through GameCommandMethod; the constructor never assigns it.
        /// </summary>
        private CommandDelegate _gameCommandMethod = null;

        private string[] _hiddenTargetIds = null;
        private string[] _lockedTargetIds = null;

        private int _trackId;
        private List<RewardVO> _rewards;

        private string _hintImage = null;
        private string[] _hintPosition = null;

        /// <summary>
        /// The row this step was built from. isUICommand reads its type, so it must be assigned
        /// before Command is set.
        /// </summary>
        private TutorialDefData _row;

        /** Public vars **/

        /** Properties **/
        public bool IsHUDStep
        {
            set { _isHUDStep = value; }
        }

        public bool IsUICmd
        {
            set { _isUICmd = value; }
        }

        public int StepIndex
        {
            set { _stepIndex = value; }
        }

        public string TutorialID
        {
            set { _tutorialID = value; }
        }

        public string TargetID
        {
            set { _targetID = value; }
        }

        public int ListTargetIndex
        {
            get { return _listTargetIndex; }
            set { _listTargetIndex = value; }
        }

        public bool AllowInteractions
        {
            set { _allowInteractions = value; }
        }

        public float Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        public bool HighlightTarget
        {
            get { return _highlightTarget; }
            set { _highlightTarget = value; }
        }

        public string TextStrId
        {
            get { return _textStrId; }
            set { _textStrId = value; }
        }

        public string RawTextPosition
        {
            set { _rawTextPosition = value; }
        }

        public string[] TextPosition
        {
            set { _textPosition = value; }
        }

        public string ExitType
        {
            get { return _exitType; }
            set { _exitType = value; }
        }

        public object ExitParam
        {
            get { return _exitParam; }
            set { _exitParam = value; }
        }

        public string Command
        {
            set
            {
                _command = value;
                // If Command is set while _row is still null, _isUICmd becomes false.
                _isUICmd = isUICommand(_command);
            }
        }

        public string[] CommandArgs
        {
            set { _commandArgs = value; }
        }

        public CommandDelegate GameCommandMethod
        {
            set { _gameCommandMethod = value; }
        }

        public string[] HiddenTargetIds
        {
            set { _hiddenTargetIds = value; }
        }

        public string[] LockedTargetIds
        {
            set { _lockedTargetIds = value; }
        }

        public int TrackingId
        {
            set { _trackId = value; }
        }

        public List<RewardVO> Rewards
        {
            set { _rewards = value; }
        }

        public string HintImage
        {
            set { _hintImage = value; }
        }

        public string[] HintPosition
        {
            set { _hintPosition = value; }
        }

        /// <summary>
        /// A step's command is a UI command when its row is a UI step (UICmd or HUDCmd).
        /// </summary>
        private bool isUICommand(string command)
        {
            // The result depends only on the runtime type of _row.
            return _row is UICmd;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public StepVO(TutorialDefData data = null)
        {
            if (data != null)
            {
                // Assigned first so that the Command setter below sees the row when it computes
                // _isUICmd.
                _row = data;
                UICmd ui = data as UICmd;
                IsHUDStep = data is HUDCmd;
                // A row that is not a GameCmd yields null here.
                Command = (data as GameCmd)?.Command;
                TargetID = ui?.TargetId;
                // The ?? fallbacks keep the initial field values (-1, true, true, 0) for rows that
                // are not UICmd. The Duration line that follows maps both a non-UI row and a
                // stored 0 to -1, so 2.5 stays 2.5 but 0 cannot be kept as a real duration.
                ListTargetIndex = ui?.ListTargetIndex ?? _listTargetIndex;
                AllowInteractions = ui?.AllowInteractions ?? _allowInteractions;
                
                // ugly way to set a default value
                Duration = (ui?.Duration ?? 0) == 0 ? -1 : ui.Duration;
                
                HighlightTarget = ui?.HighlightTarget ?? _highlightTarget;
                TextStrId = ui?.StringId;
                RawTextPosition = ui?.TextPosition;
                ExitType = ui?.ExitType;
                ExitParam = ui?.ExitParam;
                // Only HUDCmd rows supply these; for other rows they stay null.
                HiddenTargetIds = (data as HUDCmd)?.HiddenTargetIds;
                LockedTargetIds = (data as HUDCmd)?.LockTargetIds;
                // Falls back to _trackId, which is still 0 at this point.
                TrackingId = ui?.TrackId ?? _trackId;
                // Copies each reward row's Id and Amount into a new RewardVO. The result is null
                // when the row is not a UICmd or has no reward list.
                Rewards = ui?.RewardsTableList?.ConvertAll(reward => new RewardVO { Id = reward.Id, Amount = reward.Amount });
            }
            else
            {
                // With null data, every field keeps its initializer value, and _row stays null.
                Ixtarex.Log.Error("Variable object can't be created from a null tutorial step", "TUTORIAL",
                    "jdoe");
            }
        }
    }
}
