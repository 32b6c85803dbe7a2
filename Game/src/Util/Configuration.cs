namespace Game.Util
{
	/// <summary>
	/// The game's map settings that the MOBA rules read (the towers' range, the temporary
	/// visibility searches).
	/// </summary>
	public static class Configuration
	{
		static float mapRectifiedRange = 20f;

		/// <summary>
		/// The radius around the map's origin that holds the whole map: the searches over the map
		/// use it, and a tower's range starts 10 units beyond it. 20 unless a level sets it.
		/// </summary>
		public static float MapRectifiedRange
		{
			get { return mapRectifiedRange; }
			set { mapRectifiedRange = value; }
		}
	}
}
