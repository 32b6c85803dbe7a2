using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// How a texture asset is loaded: the three switches of Texture.CreateOptions, in their order.
    /// </summary>
    public struct LoadParams
    {
        public readonly bool CreateMipmaps;
        public readonly bool SRGB;
        public readonly bool DontBind;

        public LoadParams(bool createMipmaps, bool sRGB, bool dontBind)
        {
            CreateMipmaps = createMipmaps;
            SRGB = sRGB;
            DontBind = dontBind;
        }

        /// <summary>
        /// The switches as the engine's load options.
        /// </summary>
        public Texture.CreateOptions Options
        {
            get
            {
                return (CreateMipmaps ? Texture.CreateOptions.CreateMipmaps : Texture.CreateOptions.None)
                    | (SRGB ? Texture.CreateOptions.SRGB : Texture.CreateOptions.None)
                    | (DontBind ? Texture.CreateOptions.DontBind : Texture.CreateOptions.None);
            }
        }
    }

    public partial class Texture
    {
        /// <summary>
        /// Loads a texture file through the engine with the load parameters; null when the engine
        /// has no such file.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Texture LoadAsset(string fileName, LoadParams loadParams)
        {
            return Load(fileName, loadParams.Options);
        }
    }
}
