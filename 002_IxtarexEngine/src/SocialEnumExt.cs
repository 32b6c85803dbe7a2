namespace Ixtarex.Engine
{
	public static class SocialEnumExt
	{
		/// <summary>
		/// Maps each Sns value to the platform's credential type of that network; the game's own
		/// accounts are "game". Twitter has no credential type of its own.
		/// </summary>
		static Util.TypeConverter<Sns, Ixtarex.OnlinePlatform.CredentialType> dict = new Util.TypeConverter<Sns, Ixtarex.OnlinePlatform.CredentialType>()
			{
				{Sns.None, Ixtarex.OnlinePlatform.CredentialType.none },
				{Sns.Ixtarex, Ixtarex.OnlinePlatform.CredentialType.game },
				{Sns.Apple, Ixtarex.OnlinePlatform.CredentialType.gamecenter },
				{Sns.Facebook, Ixtarex.OnlinePlatform.CredentialType.facebook },
				{Sns.GooglePlus, Ixtarex.OnlinePlatform.CredentialType.googleplaygames },
			};
	}
}
