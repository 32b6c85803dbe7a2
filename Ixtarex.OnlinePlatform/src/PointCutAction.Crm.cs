namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// A point-cut action as the CRM's "points_cut_actions" gives it.
    /// </summary>
    public partial class PointCutAction
    {
        public string ID { get; set; }
        public string TextFeature { get; set; }
        public string AssetName { get; set; }
        public string[] HiddenEvents { get; set; }
        public string Event { get; set; }
        public bool IsAdvanced { get; set; }
        public bool BanClient { get; set; }
        public bool BanServer { get; set; }
    }
}
