namespace Ixtarex.Engine
{
	public static class SocialEnumExt
	{
		/// <summary>
		/// Maps each Sns value to a credential type; GooglePlus maps to Google, the only pair whose
		/// names differ.
		/// </summary>
		static Util.TypeConverter<Sns, Ixtarex.OnlinePlatform.CredentialType> dict = new Util.TypeConverter<Sns, Ixtarex.OnlinePlatform.CredentialType>()
			{
				{Sns.None, Ixtarex.OnlinePlatform.CredentialType.None },
				{Sns.Ixtarex, Ixtarex.OnlinePlatform.CredentialType.Ixtarex },
				{Sns.Apple, Ixtarex.OnlinePlatform.CredentialType.Apple },
				{Sns.Facebook, Ixtarex.OnlinePlatform.CredentialType.Facebook },
				{Sns.GooglePlus, Ixtarex.OnlinePlatform.CredentialType.Google },
				{Sns.Twitter, Ixtarex.OnlinePlatform.CredentialType.Twitter }
			};
	}
}
