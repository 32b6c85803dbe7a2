using Game;

namespace UserInterface.Components
{
    /// <summary>
    /// Where the UI's icons are found.
    /// </summary>
    public static class IconManager
    {
        /// <summary>
        /// The resource (file) of an icon named by the game's data: the icons sit under the
        /// currency UI image folder's Icons/. A null name has none.
        /// </summary>
        public static string GetIconResourceName(string icon)
        {
            return icon == null ? null : AssetPaths.CurrencyUIImage_DirectoryName + "Icons/" + icon;
        }
    }
}
