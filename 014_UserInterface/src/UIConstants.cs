namespace UserInterface
{
	/// <summary>
	/// The instance names of the timeline children and the clip labels that the adventure's pop-ups look up.
	/// </summary>
	public static class UIConstants
	{
		public const string TITLE = "tf_title";
		public const string TITLE_BACKGROUND = "mc_titleBackground";
		public const string START = "btn_start";
		public const string BUTTONS = "mc_buttons";
		public const string CLOSE = "btn_close";
		public const string RUSH = "btn_rush";
		public const string TTL_INFOHOLDER = "mc_ttlInfoHolder";
		public const string RUSH_UNAVAILABLE = "mc_rushUnavailable";
		public const string CHAMP_NAME = "mc_champName";
		public const string MC_UMLOCKVFXHOLDER = "mc_unlockVfxHolder";
		public const string FINISH_ANIMATION = "finish_animation";
	}
}
