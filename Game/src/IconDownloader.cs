namespace Game
{
	/// <summary>
	/// The downloads of the shop's and the news feed's icons.
	/// </summary>
	public static class IconDownloader
	{
		/// <summary>
		/// The path a download answers with when the device has no room for the icon: the
		/// interface shows this texture in its place.
		/// </summary>
		public const string NOT_ENOUGH_SPACE_TEXTURE = "NotEnoughSpace";
	}
}
