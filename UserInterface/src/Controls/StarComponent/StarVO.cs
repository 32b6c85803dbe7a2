namespace UserInterface.Controls.StarComponent
{
	/// <summary>
	/// Names of the star images.
	/// </summary>
	public static class StarVO
	{
		/// <summary>
		/// Put before a star's image name, it names the star's star-up image.
		/// </summary>
		public const string STARUP_BITMAP_LINK = "starup_";
	}
}
