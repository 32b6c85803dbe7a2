namespace Ixtarex.Engine
{
    /// <summary>
    /// The material that meshes made for the UI take in place of their own, when one is set.
    /// </summary>
    public static class UIMaterialOverride
    {
        /// <summary>
        /// The material every mesh takes at its creation; null leaves meshes their own materials.
        /// </summary>
        public static Material DefaultUIMaterial { get; set; }
    }
}
