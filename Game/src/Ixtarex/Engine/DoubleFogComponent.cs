/*
 * Holds the settings of a two-layer fog effect: near and far colors with a start and range, a
 * second height-fog layer with its own color, start and end, and an optional distortion driven by
 * a texture file. Most settings are write-only from outside, while the colors and the tiling speed
 * keep private getters.
 */
using System.ComponentModel;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	[Component("Graphics/DoubleFogComponent", false)]
	class DoubleFogComponent : Component, IFastAccess
	{
		float start;
		float range;
		float heightFogDoubleStart;
		float heightFogDoubleEnd;
		bool enableDistortion;
		float distortionOffsetFactor;
		float distortionStrength;
		Texture distortionTexture;
		string texturePath;

		public Color NearColor { set; private get; }
		public Color FarColor { set; private get; }

		public float Start
		{
			set { start = value; }
		}

		public float Range
		{
			set { range = value; }
		}

		public Color HeightFogDoubleColor { set; private get; }

		
		public float HeightFogDoubleStart
		{
			set { heightFogDoubleStart = value; }
		}

		
		public float HeightFogDoubleEnd
		{
			set { heightFogDoubleEnd = value; }
		}

		/// <summary>
		/// Category groups these properties under Distortion in a property grid.
		/// </summary>
		[Category("Distortion")]
		public bool EnableDistortion { set { enableDistortion = value; } }
		
		[EnabledIf("EnableDistortion")]
		[Category("Distortion")]
		public Vector4 DistortionTilingSpeed
		{
			set;
			private get;
		}
		
		[EnabledIf("EnableDistortion")]
		[Category("Distortion")]
		public float DistortionOffsetFactor
		{
			set { distortionOffsetFactor = value; }
		}
		
		[EnabledIf("EnableDistortion")]
		[Category("Distortion")]
		public float DistortionStrength
		{
			set { distortionStrength = value; }
		}
		
		[FileName("Textures", "*.*")]
		[Category("Distortion")]
		[EnabledIf("EnableDistortion")]
		public string DistortionTextureFile
		{
			// Setting the file stores its path alone; no texture is read at this point.
			set { texturePath = value; }
		}

		void LoadTexture(string path)
		{
		}
	}
}
