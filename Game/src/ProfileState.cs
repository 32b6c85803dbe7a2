using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// The player's profile as its state is reported: the names its values are reported under, the running player's
	/// profile and its loading.
	/// </summary>
	public static class ProfileState
	{
		/// <summary>
		/// Names of the profile's values, each named as the value.
		/// </summary>
		public static class PropertiesDefinitions
		{
			public const string kIsDeveloper = "IsDeveloper";
			public const string kIsPTRU = "IsPTRU";
			public const string kVersionPTRU = "VersionPTRU";
			public const string kCountry = "Country";
			public const string kIsDevServer = "IsDevServer";
		}

		/// <summary>
		/// Names the analytics report profile values under.
		/// </summary>
		public static class AnalyticsMappings
		{
			public const string kFriendCode = "FriendCode";
		}

		/// <summary>
		/// The running player's profile loading.
		/// </summary>
		public static class ProfileLoadedEvent
		{
			/// <summary>
			/// The handler hears the running player's profile load (root: the object the listener sits under).
			/// </summary>
			public static void Add(GameObject root, RoutedEventHandler<ProfileComponent.ProfileEventArgs> handler)
			{
				if (PlayerProfileComponent.Instance != null)
					PlayerProfileComponent.Instance.AddHandler(ProfileComponent.ProfileLoaded, handler);
			}
		}

		public static PlayerProfileComponent GetPlayerProfileComponent()
		{
			return PlayerProfileComponent.Instance;
		}
	}
}
