using UserInterface.Components;

namespace UserInterface
{
	/// <summary>
	/// Values and helpers the UI's files share (partial: each part adds the members its callers name).
	/// </summary>
	public static partial class Utils
	{
		/// <summary>
		/// The fewest stars a champion or a gear item has; a star bound below it is unset.
		/// </summary>
		public const int BONUS_ONE_STAR = 1;

		/// <summary>
		/// Sets a sheet image's offsets: the image is centred on its place.
		/// </summary>
		public static void SetBitmapBaseOffsets(BitmapBase bitmapBase)
		{
			bitmapBase.Center();
		}

		/// <summary>
		/// Shows the image of that name in a sheet image.
		/// </summary>
		public static void BitmapBaseSetBitmapName(BitmapBase bitmapBase, string bitmapName)
		{
			bitmapBase.Img = bitmapName;
		}

		/// <summary>
		/// An integer's digits in groups of three, the groups joined by the separator.
		/// </summary>
		public static string FormatInteger(int value, string separator)
		{
			return value.ToString("N0", new System.Globalization.NumberFormatInfo { NumberGroupSeparator = separator });
		}

		/// <summary>
		/// The text of a format with its arguments put in ("{0}" takes the first).
		/// </summary>
		public static string FormatString(string format, params object[] args)
		{
			return string.Format(format, args);
		}
	}
}
