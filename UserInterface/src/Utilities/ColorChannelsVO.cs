namespace UserInterface.Utilities
{
	/// <summary>
	/// The color channels a display object is shown with: brightness, contrast and saturation
	/// (0 leaves it as it is), its hue and its red, green and blue offsets.
	/// </summary>
	public class ColorChannelsVO
	{
		public float brightness;
		public float contrast;
		public float hue;
		public float saturation;
		public float red;
		public float green;
		public float blue;
	}
}
