namespace Ixtarex.Engine.UI.VFX
{
    /// <summary>
    /// What an effect file's name tells of it.
    /// </summary>
    public static class VFXFile
    {
        /// <summary>
        /// A pop-up effect (its name holds "popup") plays once and is done, unlike a looping one.
        /// </summary>
        public static bool IsPopup(string filename)
        {
            return filename != null && filename.IndexOf("popup", System.StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }
}
