namespace Ixtarex.Engine
{
	/// <summary>
	/// The physics settings of the editor's physics window: how accurately the collider shapes of
	/// meshes are built. High accuracy unless the window lowers it.
	/// </summary>
	public static class PhysicsWindow
	{
		public enum Mode
		{
			HighAccuracy,
			LowAccuracy
		}

		public static Mode Accuracy { get; set; } = Mode.HighAccuracy;
	}
}
