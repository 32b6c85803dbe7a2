namespace Game
{
	/// <summary>
	/// How an off-screen marker shows the health of what it marks
	/// (OffScreenMarkersComponent.OffscreenMarker.HealthDescription).
	/// </summary>
	public enum OffscreenMarkerHealthDescription
	{
	}
}
