namespace UserInterface
{
	/// <summary>
	/// The instance names of the timeline children and the clip labels that the adventure's and the
	/// redeem pop-ups look up, and the ids of the redeem pop-up's titles.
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
		public const string VALIDATE_TOUCH = "mc_validateTouch";
		public const string SCROLLZONE = "mc_scrollZone";
		public const string REQUEST_ICON = "mc_requestIcon";
		public const string REDEEM_CODE_TITLE = "TXT_REDEEM_CODE_TITLE";
		public const string VALIDATION_CODE_TITLE = "TXT_VALIDATION_CODE_TITLE";
	}
}
