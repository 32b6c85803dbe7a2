namespace Game
{
	/// <summary>
	/// The go-to marker's closing effect: when a character hides its marker, the marker is scaled
	/// by EndGoToMarkerScale while its last animation plays out before it is destroyed.
	/// </summary>
	internal static class GoToMarkerEffect
	{
		/// <summary>
		/// Scale factor of the marker at the end of its effect (1: it keeps its size).
		/// </summary>
		public static float EndGoToMarkerScale = 1f;
	}
}
