namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// The platform's built-in texts.
	/// </summary>
	internal static class Resources
	{
		/// <summary>
		/// The CRM configuration used before one is loaded: no actions, tags, store or news, and
		/// an empty expiry, so it expires within seconds and the served one replaces it.
		/// </summary>
		public const string CrmData = "{\"crm\":{\"expiry\":\"\",\"points_cut_actions\":[],\"tags\":{}}}";
	}
}
