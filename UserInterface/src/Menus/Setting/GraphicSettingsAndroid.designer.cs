namespace UserInterface.Menus.Setting
{
    public partial class GraphicSettingsAndroid
    {
        /// <summary>
        /// The keys the saved visual quality and screen density indexes are kept under in ExternalSave.
        /// </summary>
        internal const string VisualQualityPath = "VisualQuality";
        internal const string ScreenDensityPath = "ScreenDensity";
    }
}
