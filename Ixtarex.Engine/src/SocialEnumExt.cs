namespace Ixtarex.Engine
{
	public static class SocialEnumExt
	{
		/// <summary>
		/// Idle (no room) or disconnected.
		/// </summary>
		public static bool IsNullOrDisconnected(this Ixtarex.OnlinePlatform.ChatRoomState state)
		{
			return state != Ixtarex.OnlinePlatform.ChatRoomState.Listening;
		}

		/// <summary>
		/// Maps each Sns value to the platform's credential type of that network; the game's own
		/// accounts are "game".
		/// </summary>
		static Util.TypeConverter<Sns, Ixtarex.OnlinePlatform.CredentialType> dict = new Util.TypeConverter<Sns, Ixtarex.OnlinePlatform.CredentialType>()
			{
				{Sns.None, Ixtarex.OnlinePlatform.CredentialType.none },
				{Sns.Ixtarex, Ixtarex.OnlinePlatform.CredentialType.game },
				{Sns.Apple, Ixtarex.OnlinePlatform.CredentialType.gamecenter },
				{Sns.Facebook, Ixtarex.OnlinePlatform.CredentialType.facebook },
				{Sns.GooglePlus, Ixtarex.OnlinePlatform.CredentialType.googleplaygames },
				{Sns.Twitter, Ixtarex.OnlinePlatform.CredentialType.twitter }
			};
	}
}
