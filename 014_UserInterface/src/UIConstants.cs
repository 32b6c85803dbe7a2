namespace UserInterface
{
	/// <summary>
	/// The instance names of the timeline children and the clip labels that the adventure's pop-ups look up.
	/// </summary>
	public static class UIConstants
	{
		public const string TITLE = "tf_title";
		public const string TITLE_BACKGROUND = "mc_titleBackground";
		public const string TEXT = "tf_text";
		public const string START = "btn_start";
		public const string BUTTONS = "mc_buttons";
		public const string CLOSE = "btn_close";
		public const string RUSH = "btn_rush";
		public const string TTL_INFOHOLDER = "mc_ttlInfoHolder";
		public const string RUSH_UNAVAILABLE = "mc_rushUnavailable";
		public const string REWARDS_DESC = "mc_rewardsDesc";
		public const string REWARDRESOURCEICONS = "mc_rewardResourceIcons";
		public const string ITEM_COUNT = "tf_itemCount";
		public const string ITEM_ICON = "mc_itemIcon";
		public const string CHAMP_NAME = "mc_champName";
		public const string MC_UMLOCKVFXHOLDER = "mc_unlockVfxHolder";
		public const string RESTRICTED_FOR_PLAYERLEVEL = "menu.restricted_for_playerlevel";
		public const string INTRO = "intro";
		public const string OPEN = "open";
		public const string ORANGE = "orange";
		public const string BLUE = "blue";
		public const string ON_UNLOCK = "on_unlock";
		public const string ON_COMPLETE = "on_complete";
		public const string FINISH_ANIMATION = "finish_animation";
	}
}
