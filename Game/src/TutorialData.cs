using System;
using System.Collections.Generic;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Links a tutorial version ID to a HUD display mode ID.
    /// </summary>
    public class HUDDisplayModes
    {
        private string m_tutorialVersionID;
        private string m_HUDDisplayModeID;

        public string TutorialVersionID { set { m_tutorialVersionID = value; } }

        public string HUDDisplayModeID { set { m_HUDDisplayModeID = value; } }
    }

    /// <summary>
    /// Lists of target IDs in the HUD, given as text separated by commas.
    /// </summary>
    public class HUDDisplayData
    {
        private string m_id;

        public string ID { set { m_id = value; } }

        /// <summary>
        /// The split does not trim. "a, b,b" gives "a", " b" and "b", so the space stays and
        /// duplicates are kept. An empty string gives one empty entry. Assigning null throws.
        /// </summary>
        public string TargetIDs { set { TargetArray = value.Split(','); } }

        public string LockTargetIDs { set { LockTargets = value.Split(','); } }

        /// <summary>
        /// Public fields; they stay null until the matching string setter runs or a caller assigns
        /// them.
        /// </summary>
        public string[] TargetArray;

        public string[] LockTargets;
    }

    /// <summary>
    /// Describes a tutorial by its weight, HUB number, restricted version and contextual data.
    /// </summary>
    public class TutorialDefinition
    {
        private string m_id;
        private int m_weight;
        private int m_hubId;
        private string m_restrictedVersion;
        private string m_contextualData;

        public string ID { set { m_id = value; } }

        public int Weight { set { m_weight = value; } }

        public int HUBId { set { m_hubId = value; } }

        public string RestrictedVersion { set { m_restrictedVersion = value; } }

        public string ContextualData { set { m_contextualData = value; } }
    }

    /// <summary>
    /// One tutorial step. FailureId and NextId hold step IDs as plain strings, so nothing here
    /// checks that they exist.
    /// </summary>
    public class TutorialData
    {
        private string m_id;
        private string m_debugName;
        private string m_tutorialDefName;
        private string m_icon;
        private string m_description;
        private string m_lootTableDataName;
        private string m_failureId;
        private string m_nextId;
        private string m_transactionSafeId;
        private string m_skipCommand;
        private string m_loadLevel;
        private string m_trackingName;

        /// <summary>
        /// Public fields that stay null until assigned. No shown code fills them from
        /// TutorialDefName or LootTableDataName.
        /// </summary>
        public TutorialDef TutorialDef;
        public LootTable LootTable;

        public string Id
        {
            get { return m_id; }
            set
            {
                m_id = value;
                if (value != null)
                    s_byId[value] = this;
            }
        }

        /// <summary>
        /// Steps by id, as their rows are read (ShouldReportAchievementProgress looks them up).
        /// </summary>
        private static readonly Dictionary<string, TutorialData> s_byId = new Dictionary<string, TutorialData>();

        private bool m_reportAchievementProgress;

        /// <summary>
        /// While this step is locked, an achievement completed by the player completes the step.
        /// </summary>
        public bool ReportAchievementProgress { get { return m_reportAchievementProgress; } set { m_reportAchievementProgress = value; } }

        /// <summary>
        /// Whether the step of that id asks for achievement progress to be reported (false for an
        /// unknown id).
        /// </summary>
        public static bool ShouldReportAchievementProgress(string id)
        {
            TutorialData data;
            return id != null && s_byId.TryGetValue(id, out data) && data.m_reportAchievementProgress;
        }

        /// <summary>
        /// The step of that id, as its row was read; null for an unknown id.
        /// </summary>
        public static TutorialData GetById(string id)
        {
            TutorialData data;
            return id != null && s_byId.TryGetValue(id, out data) ? data : null;
        }

        public string DebugName { get { return m_debugName; } set { m_debugName = value; } }

        public string TutorialDefName { get { return m_tutorialDefName; } set { m_tutorialDefName = value; } }

        public string Icon { get { return m_icon; } set { m_icon = value; } }

        public string Description { get { return m_description; } set { m_description = value; } }

        public string LootTableDataName { set { m_lootTableDataName = value; } }

        public string FailureId { get { return m_failureId; } set { m_failureId = value; } }

        public string NextId { get { return m_nextId; } set { m_nextId = value; } }

        public string TransactionSafeId { set { m_transactionSafeId = value; } }

        public string SkipCommand { get { return m_skipCommand; } set { m_skipCommand = value; } }

        public string LoadLevel { set { m_loadLevel = value; } }

        public string TrackingName { set { m_trackingName = value; } }

        /// <summary>
        /// A side step: a tutorial the player may run beside the main one (set from the data).
        /// </summary>
        public bool isSideStep { get; set; }

        /// <summary>
        /// The tutorial runs without its completion being recorded, and who started it (null when
        /// the data did).
        /// </summary>
        public bool ignoreCompletion { get; set; }
        public object sender { get; set; }

        public TutorialData()
        {
        }

        /// <summary>
        /// The step of that id, made outside the data (a debug start).
        /// </summary>
        public TutorialData(string id)
        {
            m_id = id;
        }

        /// <summary>
        /// The tutorial's id in tracking (set from the data).
        /// </summary>
        public int TrackID { get; set; }
    }

    /// <summary>
    /// The running tutorial: the step the player is on (null when none runs).
    /// </summary>
    public class TutorialController
    {
        public static TutorialController Instance { get; } = new TutorialController();

        public TutorialStep CurrentStep { get; set; }
    }

    /// <summary>
    /// A running tutorial step: its data row, and whether it holds the player until it is done.
    /// </summary>
    public class TutorialStep
    {
        /// <summary>
        /// Key of a step: the tutorial data row it runs.
        /// </summary>
        public class Key
        {
            public TutorialData Data { get; set; }
        }

        public Key id = new Key();

        public bool IsLocked { get; set; }

        public bool IsCompleted { get; private set; }

        public event EventHandler Completed;

        /// <summary>
        /// Ends the step: it is unlocked, stops being the running step and tells its listeners.
        /// </summary>
        public void Complete()
        {
            IsCompleted = true;
            IsLocked = false;
            if (TutorialController.Instance.CurrentStep == this)
                TutorialController.Instance.CurrentStep = null;
            Completed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class TutorialDef
    {
        private string m_tutorialDefName;

        public string TutorialDefName { set { m_tutorialDefName = value; } }

        /// <summary>
        /// Can hold any TutorialDefData subtype, such as SequenceBlock, GameCmd, UICmd or HUDCmd,
        /// so a caller must check each entry's type.
        /// </summary>
        public List<TutorialDefData> TutorialDataList;
    }

    public class TutorialDefData
    {
        private string m_type;

        public string Type { set { m_type = value; } }
    }

    public class SequenceBlock : TutorialDefData
    {
    }

    /// <summary>
    /// A tutorial entry that stores a command string to run.
    /// </summary>
    public class GameCmd : TutorialDefData
    {
        public GameCmd()
        {
            
        }

        /// <summary>
        /// Stores the raw text only. Cmd, Args and GameCommand have private setters, so only this
        /// class can set them.
        /// </summary>
        public GameCmd(string command)
        {
            Command = command;
        }

        public GameCmdImpl GameCommand { private set; get; }

        public string Cmd { get; private set; }

        public string[] Args { get; private set; }

        private string _commandStr;

        public string Command { set { _commandStr = value; } get { return _commandStr; } }

        /// <summary>
        /// Reports its result through the callback, not through a return value.
        /// </summary>
        public void Execute(PlayerProfileComponent profileContext, Action<GameCmdResponse> callback)
        {
        }

        private void InvokeMethod(PlayerProfileComponent profileContext, string method, string[] strParametersArray, Action<GameCmdResponse> callback)
        {
        }
    }

    /// <summary>
    /// A UI guidance step: a target, its text, how the step exits, and its rewards display.
    /// </summary>
    public class UICmd : TutorialDefData
    {
        private string m_targetId;
        private int m_listTargetIndex;
        private bool m_allowInteractions;
        private bool m_highlightTarget;
        private float m_duration;
        private string m_stringId;
        private string m_textPosition;
        private string m_exitType;
        private string m_exitParam;
        private string m_rewardsBoxImg1;
        private string m_rewardsBoxImg2;
        private string m_rewardsBoxImg3;
        private string m_rewardsTable;
        private List<LevelRewardData> m_rewardsTableList;

        public string TargetId { set { m_targetId = value; } get { return m_targetId; } }

        /// <summary>
        /// Defaults to 0 when the data does not give it.
        /// </summary>
        public int ListTargetIndex { set { m_listTargetIndex = value; } get { return m_listTargetIndex; } }

        public bool AllowInteractions { set { m_allowInteractions = value; } get { return m_allowInteractions; } }

        public bool HighlightTarget { set { m_highlightTarget = value; } get { return m_highlightTarget; } }

        public float Duration { set { m_duration = value; } get { return m_duration; } }

        public string StringId { set { m_stringId = value; } get { return m_stringId; } }

        public string TextPosition { set { m_textPosition = value; } get { return m_textPosition; } }

        public string ExitType { set { m_exitType = value; } get { return m_exitType; } }

        public string ExitParam { set { m_exitParam = value; } get { return m_exitParam; } }

        public string RewardsBoxImg1 { set { m_rewardsBoxImg1 = value; } }

        public string RewardsBoxImg2 { set { m_rewardsBoxImg2 = value; } }

        public string RewardsBoxImg3 { set { m_rewardsBoxImg3 = value; } }

        public string RewardsTable { set { m_rewardsTable = value; } }

        public List<LevelRewardData> RewardsTableList { set { m_rewardsTableList = value; } get { return m_rewardsTableList; } }

        /// <summary>
        /// The tracking id the step reports when it is shown.
        /// </summary>
        public int TrackId { get; set; }
    }

    public class HUDCmd : UICmd
    {
        private string[] m_hiddenTargetIds;
        private string m_hintImage;
        private string m_hintPosition;
        private string _hudDisplayMode;

        /// <summary>
        /// Keeps the array reference it is given, so later changes to that array show up here.
        /// </summary>
        public string[] HiddenTargetIds { set { m_hiddenTargetIds = value; } get { return m_hiddenTargetIds; } }

        /// <summary>
        /// The targets locked while the step runs.
        /// </summary>
        public string[] LockTargetIds { get; set; }

        public string HintImage { set { m_hintImage = value; } }

        public string HintPosition { set { m_hintPosition = value; } }

        public string HUDDisplayMode { set { _hudDisplayMode = value; } }
    }
}
