using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's configuration switches, set by the template of the object that carries it. The running one is Instance.
	/// </summary>
	[Component("Meta/ConfigurationModifiers", false)]
	public class ConfigurationModifiers : Component
	{
		/// <summary>
		/// The running configuration, set from its creation to its destruction.
		/// </summary>
		public static ConfigurationModifiers Instance { get; private set; }

		/// <summary>
		/// Whether the arena (MOBA) mode is on.
		/// </summary>
		public bool UseArenaMode = true;

		/// <summary>
		/// Whether a won match gives the win rewards.
		/// </summary>
		public bool ApplyRewardsWin = true;

		/// <summary>
		/// Largest elo change of one match.
		/// </summary>
		public int maxEloModification;

		/// <summary>
		/// The player level at which the whole rival progression is unlocked (0: none).
		/// </summary>
		public int UnlockProgressionAtStep;

		/// <summary>
		/// The player level that unlocks the first (tutorial) rival scenario.
		/// </summary>
		public int tutorialFirstScenario;

		/// <summary>
		/// The id of the string resource shown while a purchase's reward is claimed.
		/// </summary>
		public int claimingRewardStringId;

		/// <summary>
		/// How the recruitment achievements of the game's start are sent.
		/// </summary>
		public enum RecruitmentTestMode
		{
			NONE,
			DEFERRED
		}

		/// <summary>
		/// How the recruitment achievements are sent (DEFERRED: one step later).
		/// </summary>
		public RecruitmentTestMode startupRecTestMode;

		/// <summary>
		/// The manual Twitch coupon pools the debug redeem asks for.
		/// </summary>
		public string manualCouponPool;

		/// <summary>
		/// The auto-generated Twitch coupon pools the debug redeem asks for.
		/// </summary>
		public string autoCouponPool;

		/// <summary>
		/// The redeem service's addresses.
		/// </summary>
		public IrisAddresses irisEndpoints;

		/// <summary>
		/// The redeem service's addresses of the running configuration (null without one).
		/// </summary>
		public static IrisAddresses IrisEndpoints
		{
			get { return Instance != null ? Instance.irisEndpoints : null; }
		}

		/// <summary>
		/// How the recruitment achievements are sent in the running configuration (NONE without one).
		/// </summary>
		public static RecruitmentTestMode StartupRecTestMode
		{
			get { return Instance != null ? Instance.startupRecTestMode : RecruitmentTestMode.NONE; }
		}

		/// <summary>
		/// The manual coupon pools of the running configuration (null without one).
		/// </summary>
		public static string ManualCouponPool
		{
			get { return Instance != null ? Instance.manualCouponPool : null; }
		}

		/// <summary>
		/// The auto-generated coupon pools of the running configuration (null without one).
		/// </summary>
		public static string AutoCouponPool
		{
			get { return Instance != null ? Instance.autoCouponPool : null; }
		}

		/// <summary>
		/// The player level that unlocks the first (tutorial) rival scenario in the running configuration (0 without one).
		/// </summary>
		public static int TUTORIAL_FIRST_SCENARIO
		{
			get { return Instance != null ? Instance.tutorialFirstScenario : 0; }
		}

		/// <summary>
		/// Largest elo change of one match in the running configuration (0 without one).
		/// </summary>
		public static int MaxEloModification
		{
			get { return Instance != null ? Instance.maxEloModification : 0; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			Instance = this;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			if (Instance == this)
				Instance = null;
		}
	}
}
