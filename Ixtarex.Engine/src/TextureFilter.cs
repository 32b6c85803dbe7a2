namespace Ixtarex.Engine
{
    /// <summary>
    /// How a texture is filtered: the engine's filter type, used for both magnification and
    /// minification, and the anisotropy.
    /// </summary>
    public struct TextureFilter
    {
        public glitch.video.E_TEXTURE_FILTER_TYPE GLTextureFilter;
        public float Anisotropy;

        /// <summary>
        /// The linear filter, as the engine's settings give it (default until set).
        /// </summary>
        public static TextureFilter Linear { get; set; }

        /// <summary>
        /// The linear filter between linear mipmaps, as the engine's settings give it (default
        /// until set).
        /// </summary>
        public static TextureFilter LinearMipLinear { get; set; }

        public TextureFilter(glitch.video.E_TEXTURE_FILTER_TYPE filter, float anisotropy)
        {
            GLTextureFilter = filter;
            Anisotropy = anisotropy;
        }
    }
}
