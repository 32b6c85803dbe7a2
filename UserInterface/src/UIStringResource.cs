/*
 * Holds string ids of the interface's texts as constants and turns a group invite type into its
 * localized invitation message. GetStringByInviteType chooses one of the four invitation ids by
 * the invite type and looks it up through LocalizationManager.GetString. Only MatchRoom,
 * TEAM_AUTOMATCH and COOP_REPLAY have their own message; any other invite type gets the group play
 * message. Nothing here formats the result, so the returned text still holds its {0} placeholder
 * for the caller to fill.
 */
using Game;
using UserInterface.Managers;

namespace UserInterface
{
	/// <summary>
	/// The string ids of the interface's texts; each id is its own name in the localization table.
	/// </summary>
	public static class UIStringResource
	{
		/// <summary>
		/// Lookups go by each constant's string value, not its identifier, so renaming a constant
		/// alone still finds the same table entry, while editing the value points it at another
		/// entry.
		/// </summary>
		public const string KEY_ACCEPT = "KEY_ACCEPT";
		public const string KEY_DECLINE = "KEY_DECLINE";
		public const string KEY_LOADING = "KEY_LOADING";
		public const string KEY_MP_CANCELLED = "KEY_MP_CANCELLED";
		public const string KEY_POPUP_OK = "KEY_POPUP_OK";
		public const string KEY_POPUP_CANT_MATCHMAKE = "KEY_POPUP_CANT_MATCHMAKE";
		public const string KEY_POPUP_MULTIPLAYER_ROOM_LOCKED = "KEY_POPUP_MULTIPLAYER_ROOM_LOCKED";
		public const string KEY_POPUP_ERROR_NOT_ENOUGH_FRIENDS_ONLINE = "KEY_POPUP_ERROR_NOT_ENOUGH_FRIENDS_ONLINE";
		public const string KEY_REDEEM_SERVER_OFFLINE_ERROR_MSG = "KEY_REDEEM_SERVER_OFFLINE_ERROR_MSG";
		public const string KEY_MULTIPLAYER_ALERT = "KEY_MULTIPLAYER_ALERT";
		public const string KEY_MULTIPLAYER_INVITATION_ALERT_OK = "KEY_MULTIPLAYER_INVITATION_ALERT_OK";
		public const string KEY_MULTIPLAYER_INVITATION_OFFLINE = "KEY_MULTIPLAYER_INVITATION_OFFLINE";
		public const string KEY_MULTIPLAYER_INVITATION_BUSY = "KEY_MULTIPLAYER_INVITATION_BUSY";
		public const string KEY_MULTIPLAYER_INVITATION_BLOCKED = "KEY_MULTIPLAYER_INVITATION_BLOCKED";
		public const string KEY_MULTIPLAYER_INVITATION_WITHDRAWN = "KEY_MULTIPLAYER_INVITATION_WITHDRAWN";
		public const string KEY_MULTIPLAYER_INVITATION_ALREADYJOINED = "KEY_MULTIPLAYER_INVITATION_ALREADYJOINED";
		public const string KEY_MULTIPLAYER_INVITATION_ROOMFULL = "KEY_MULTIPLAYER_INVITATION_ROOMFULL";
		public const string KEY_MULTIPLAYER_INVITATION_EXPIRED = "KEY_MULTIPLAYER_INVITATION_EXPIRED";
		public const string POPUP_HELP_BTN_OK = "POPUP_HELP_BTN_OK";
		public const string POPUP_DAILY_TITLE = "POPUP_DAILY_TITLE";
		public const string POPUP_DLY_CHALLENGES_MSG = "POPUP_DLY_CHALLENGES_MSG";

		/// <summary>
		/// The invitation messages by invite type; {0} is the inviter's name (a coop replay's also
		/// takes the level in a second pass).
		/// </summary>
		public const string KEY_MULTIPLAYER_INVITATION_GROUP_PLAY = "KEY_MULTIPLAYER_INVITATION_GROUP_PLAY";
		public const string KEY_MULTIPLAYER_INVITATION_MATCH_ROOM = "KEY_MULTIPLAYER_INVITATION_MATCH_ROOM";
		public const string KEY_MULTIPLAYER_INVITATION_TEAM_AUTOMATCH = "KEY_MULTIPLAYER_INVITATION_TEAM_AUTOMATCH";
		public const string KEY_MULTIPLAYER_INVITATION_COOP_REPLAY = "KEY_MULTIPLAYER_INVITATION_COOP_REPLAY";

		/// <summary>
		/// The localized invitation message of that invite type.
		/// </summary>
		public static string GetStringByInviteType(GameClientComponent.GroupInviteType inviteType)
		{
			// Example: COOP_REPLAY returns the text stored under
			// KEY_MULTIPLAYER_INVITATION_COOP_REPLAY, still unformatted, so the inviter's name and
			// the level are not yet filled in.
			switch (inviteType)
			{
				case GameClientComponent.GroupInviteType.MatchRoom:
					return LocalizationManager.GetString(KEY_MULTIPLAYER_INVITATION_MATCH_ROOM);
				case GameClientComponent.GroupInviteType.TEAM_AUTOMATCH:
					return LocalizationManager.GetString(KEY_MULTIPLAYER_INVITATION_TEAM_AUTOMATCH);
				case GameClientComponent.GroupInviteType.COOP_REPLAY:
					return LocalizationManager.GetString(KEY_MULTIPLAYER_INVITATION_COOP_REPLAY);
				// Every invite type without a case of its own falls through to here, so a type
				// added later shows the group play message until it is given its own case.
				default:
					return LocalizationManager.GetString(KEY_MULTIPLAYER_INVITATION_GROUP_PLAY);
			}
		}
	}
}
