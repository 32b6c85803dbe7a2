namespace Game
{
	/// <summary>
	/// The kind of a game light, as the light manager sorts them into its per-kind lists: a
	/// directional (sun) light, the ambient atmosphere, point and sphere omni lights, and box
	/// lights with or without fog.
	/// </summary>
	public enum LightType
	{
		DIRECTIONAL,
		AMBIENT,
		POINT,
		SPHERE,
		BOX,
		BOX_WITH_FOG,
	}
}
