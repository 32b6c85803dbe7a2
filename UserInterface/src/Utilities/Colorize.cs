using System;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Filters;

namespace UserInterface.Utilities {

	/// <summary>
	/// Every method replaces the target's whole filter list. The matrix methods share one static
	/// buffer and filter instance.
	/// </summary>
	public class Colorize {
		private static ColorMatrixFilter _colorMatrixFilter = new ColorMatrixFilter();
		private static float[] _rawMatrix = new float[20];

		/// <summary>
		/// Copies as many entries as the filter's matrix holds, so rawMatrix must be at least that
		/// long.
		/// </summary>
		private static void CopyRawToCMF(float[] rawMatrix, ColorMatrixFilter colorMatrixFilter) {
			for (int i = 0; i < colorMatrixFilter.Matrix.Length; ++i) {
				colorMatrixFilter.Matrix[i] = rawMatrix[i];
			}
		}

		/// <summary>
		/// Modifies a display object's brightness, saturation and constrast
		/// </summary>
		/// <param name="target">Display Object which is going to be modified</param>
		/// <param name="brightness">Brightness coefficient (-1 -> black , 0 -> normal, 1 -> white)</param>
		/// <param name="contrast">Contrast coefficient (-1 -> gray, 0 -> normal, >0 -> hightlighted)</param>
		/// <param name="saturation">Saturation coefficient (-1 -> b&w, 0 -> normal)</param>
		public static void SetColorMatrix(DisplayObject target, float brightness = 0, float contrast = 0, float saturation = 0) {
			// Saturate
			const float lumR = 0.3086f;
			const float lumG = 0.6094f;
			const float lumB = 0.0820f;
			
			// Contrast -1 makes this 0, which zeroes every colour multiplier. Output is then only
			// the offset, 127.5 at brightness 0.
			float rContrast = (contrast + 1f);
			
			float invContrast = 1f - rContrast;
			float invContrastDivTwo = invContrast / 2f;
			
			// This simplifies to -saturation.
			float invSaturation = 1f - (1f + saturation);
			
			float r = ((lumR * invSaturation) + (1f + saturation)) * rContrast;
			float rl = ((lumR * invSaturation)) * rContrast;

			float g = ((lumG * invSaturation) + (1f + saturation)) * rContrast;
			float gl = ((lumG * invSaturation)) * rContrast;

			float b = ((lumB * invSaturation) + (1f + saturation)) * rContrast;
			float bl = ((lumB * invSaturation)) * rContrast;
			
			_rawMatrix[0]  = r;
			_rawMatrix[1]  = gl;
			_rawMatrix[2]  = bl;
			_rawMatrix[3]  = 0;
			// The offset is (-contrast/2 + brightness) * 255, the same for red, green and blue.
			// For example, contrast 0.2 and brightness 0.1 give 0.
			_rawMatrix[4]  = invContrastDivTwo * 255 + brightness * 255;
			_rawMatrix[5]  = rl;
			_rawMatrix[6]  = g;
			_rawMatrix[7]  = bl;
			_rawMatrix[8]  = 0;
			_rawMatrix[9]  = invContrastDivTwo * 255 + brightness * 255;
			_rawMatrix[10] = rl;
			_rawMatrix[11] = gl;
			_rawMatrix[12] = b;
			_rawMatrix[13] = 0;
			_rawMatrix[14] = invContrastDivTwo * 255 + brightness * 255;
			// The alpha row passes alpha through unchanged.
			_rawMatrix[15] = 0;
			_rawMatrix[16] = 0;
			_rawMatrix[17] = 0;
			_rawMatrix[18] = 1; 
			_rawMatrix[19] = 0;
			
			CopyRawToCMF(_rawMatrix, _colorMatrixFilter);
			
			target.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] {_colorMatrixFilter};
		}

		/// <summary>
		/// Sets the Saturation property to a given DisplayObject.
		/// Saturation is expressed in the -1 to 1 interval
		/// </summary>
		/// <param name="target">Display Object to be Tinted</param>
		/// <param name="factor">Saturation multiplier (1: intense colors, 0: normal, -1: grayscale)</param>
		public static void SetSaturation(DisplayObject target, float factor) {
			SetColorMatrix(target, 0, 0, factor);
		}

		/// <summary>
		/// Sets the Brightness property to a given DisplayObject.
		/// Brightness is expressed in the -1 to 1 interval.
		/// -1 would make the display object black, 
		/// 0 would make the display object normal, 
		/// 1 would make the display object white.
		/// </summary>
		/// <param name="target">Display Object to be Tinted</param>
		/// <param name="factor">Brightness multiplier (1: image will be white, 0: normal, -1: black)</param>
		public static void SetBrightness(DisplayObject target, float factor) {
			SetColorMatrix(target, factor, 0, 0);
		}

		/// <summary>
		/// Sets the Contrast property to a given DisplayObject.
		/// Contrast is expressed in the -1 to 1 interval
		/// </summary>
		/// <param name="target">Display Object to be Tinted</param>
		/// <param name="factor">Contrast multiplier (-1: gray image, 0: normal, 1: hightlited colors)</param>
		public static void SetContrast(DisplayObject target, float factor) {
			SetColorMatrix(target, 0, factor, 0);
		}

		/// <summary>
		/// Colorizes a display object
		/// </summary>
		/// <param name="target">Display Object to be Tinted</param>
		/// <param name="color">Color of the tinting</param>
		/// <param name="strength">Strength of the tinting</param>
		public static void Tint(DisplayObject target, uint color, int strength = 50) {
			// Splits 0xRRGGBB into 0..1 values. Bits above the low 24 are ignored.
			float r = (int)((color >> 16) & 0xFF) / 255f;
			float g = (int)((color >> 8) & 0xFF) / 255f;
			float b = (int)(color & 0xFF) / 255f;

			// Example: 0xFF0000 at strength 50 gives every multiplier 0.5, red offset 50, green
			// and blue offset 0.
			Advanced(target, 1 - (strength/100f), (int)(r * strength), 1 - (strength/100f), (int)(g * strength), 1 - (strength/100f), (int)(b * strength), 1f, 0);
		}

		public static void Brightness(DisplayObject target, int strength) {
			// Strength is a percentage: 100 adds 255 to each channel, -100 subtracts 255.
			// Multipliers stay 1.
			float value = (strength / 100f);
			Advanced(target, 1f, (int)(255 * value), 1f, (int)(255 * value), 1f, (int)(255 * value), 1f, 0);
		}

		public static void Advanced(DisplayObject target, float redMultiplier, int redOffset, float greenMultiplier, int greenOffset, float blueMultiplier, int blueOffset, float alphaMultiplier, int alphaOffset) {
			// Multipliers go on the diagonal (indices 0, 6, 12, 18) and offsets in column 4
			// (indices 4, 9, 14, 19). All other entries are 0.
			for (int i = 0; i < 20; i += 5) {
				for (int j = 0; j < 5; j++) {
					_rawMatrix[i + j] = ((i == 0 && j == 0) ? redMultiplier : ((i == 5 && j == 1) ? greenMultiplier : ((i == 10 && j == 2) ? blueMultiplier : ((i == 15 && j == 3) ? alphaMultiplier : ((j == 4) ? ((i == 0) ? redOffset : ((i == 5) ? greenOffset : ((i == 10) ? blueOffset : alphaOffset))) : 0)))));
				}
			}
			CopyRawToCMF(_rawMatrix, _colorMatrixFilter);

			target.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] { _colorMatrixFilter };
		}

		public static void Desaturate(DisplayObject target) {
			// Every row uses the same weights, so red, green and blue come out equal. This builds
			// a new filter instead of the shared one.
			Ixtarex.Engine.UI.Flash.Filters.ColorMatrixFilter colorMatrixFilter = new Ixtarex.Engine.UI.Flash.Filters.ColorMatrixFilter(new float[] { 0.299f, 0.587f, 0.114f, 0f, 0f, 0.299f, 0.587f, 0.114f, 0f, 0f, 0.299f, 0.587f, 0.114f, 0f, 0f, 0f, 0f, 0f, 1f, 0f });
			target.Filters = new Ixtarex.Engine.UI.Flash.Filters.Filter[] { colorMatrixFilter };
		}

		/// <summary>
		/// The value n of the way from a to b (0 gives a, 1 gives b).
		/// </summary>
		public static float Mix(float a, float b, float n) {
			return a + (b - a) * n;
		}

		public static void ClearColorTransform(DisplayObject target) {
			// Removes every filter on the target, not only ones set here.
			target.Filters = null;
		}

	}
}
