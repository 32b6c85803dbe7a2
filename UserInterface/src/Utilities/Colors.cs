namespace UserInterface.Utilities
{
	/// <summary>
	/// Text colours the views set (0xRRGGBB).
	/// </summary>
	public static class Colors
	{
		public const uint White = 0xFFFFFF;
	}
}
