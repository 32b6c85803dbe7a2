/*
 * Wind effect component registered under the "VFX/WindComponent" path. It holds the wind's scale,
 * intensity, speed and offset strength, whose defaults are 0.0015, 0.8, 0.4 and 0.0003, along with
 * a wind texture and its path. These settings are exposed as write-only properties and through
 * IFastAccess, alongside the start, editor-update and destroy hooks and a texture loader.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Game
{
	[Component("VFX/WindComponent", false)]
	public class WindComponent : Component, IFastAccess
	{
        float windScale = 0.0015f;
		float windIntensity = 0.8f;
		float windSpeed = 0.4f;
		float windOffsetStrength = 0.0003f;

        Texture windTexture = null;


        /// <summary>
        /// The FileName attribute attaches the "Textures" and "*.*" arguments to this texture file
        /// setting.
        /// </summary>
        [FileName("Textures", "*.*")]
        public string WindTextureFile
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set{}
        }
        string texturePath;


        public float WindScale
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set{}
        }

        public float WindIntensity
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set{}
        }

        public float WindSpeed
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set{}
        }

        public float WindOffsetStrength
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set{}
        }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnEditorUpdate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void LoadTexture(string path)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
