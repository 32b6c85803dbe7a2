namespace Game
{
	/// <summary>
	/// Level-wide state of the fog of war, shared by the fog components and their items.
	/// </summary>
	internal static class FogOfWarSystem
	{
		/// <summary>
		/// Number of active fog components (FogOfWarComponent.OnActivate/OnDeactivate).
		/// </summary>
		public static int ResourceCount;
	}
}
