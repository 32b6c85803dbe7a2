using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// The game's global settings, set by the template of the object that carries it. The running one is Instance.
	/// </summary>
	[Component("Meta/GlobalData", false)]
	public class GlobalData : Component
	{
		/// <summary>
		/// The running global data, set from its creation to its destruction.
		/// </summary>
		public static GlobalData Instance { get; private set; }

		/// <summary>
		/// Settings of the captcha puzzles.
		/// </summary>
		public CaptchaSettings captchaSettings = new CaptchaSettings();

		/// <summary>
		/// What the player's actions hold: the item pack on offer (none unless the template sets one).
		/// </summary>
		public PlayerActionsData PlayerActions = new PlayerActionsData();

		/// <summary>
		/// A champion's highest level is the player's level times this factor (0 unless the template sets it).
		/// </summary>
		public int HERO_MAX_LEVEL_FACTOR { get; set; }

		/// <summary>
		/// The power a team needs to attack in the arena (0 unless the template sets it).
		/// </summary>
		public int ARENA_MIN_TEAM_POWER { get; set; }

		/// <summary>
		/// How many leaders an arena defence team has (0 unless the template sets it).
		/// </summary>
		public int ARENA_MAX_LEADERS { get; set; }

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

	public class PlayerActionsData
	{
		public ItemPackData ItemPack;
	}

	/// <summary>
	/// An item pack offered to the player, active until it is given.
	/// </summary>
	public class ItemPackData
	{
		public bool IsActive;
	}

	/// <summary>
	/// Settings of the captcha puzzles.
	/// </summary>
	public class CaptchaSettings
	{
		/// <summary>
		/// Minutes a captcha can be answered after it was made.
		/// </summary>
		public int captchaExpiryTime;
	}
}
