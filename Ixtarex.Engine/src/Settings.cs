namespace Ixtarex.Engine
{
	/// <summary>
	/// The engine's switches for debug builds.
	/// </summary>
	public static class Settings
	{
		public static class Performance
		{
			/// <summary>
			/// LOD components keep the level they show.
			/// </summary>
			public static bool DisableLODs;
		}
	}
}
