using System;
using System.Globalization;
using Ixtarex.Engine;

namespace Game
{
	public static class ColorUtils
	{
		/// <summary>
		/// The colour an HTML colour code names: "#RRGGBB" (opaque) or "#RRGGBBAA", the '#' optional.
		/// </summary>
		public static Color ParseHTMLColor(string html)
		{
			string hex = html.TrimStart('#');
			uint rgb = uint.Parse(hex.Substring(0, 6), NumberStyles.HexNumber);
			uint alpha = hex.Length >= 8 ? uint.Parse(hex.Substring(6, 2), NumberStyles.HexNumber) : 0xFF;
			return (Color)(alpha << 24 | rgb);
		}
	}
}
