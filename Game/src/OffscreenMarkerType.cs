namespace Game
{
	/// <summary>
	/// The kind of an off-screen marker (OffScreenMarkersComponent.OffscreenMarker.Type).
	/// </summary>
	public enum OffscreenMarkerType
	{
	}
}
