using System;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// A news feed segment as the CRM's "feed_list" gives it: where it shows, what it links to
    /// and sells, and when it runs.
    /// </summary>
    public partial class NewsFeedData
    {
        public NewsFeedData()
        {
        }

        public string ID { get; set; }
        public string Trigger { get; set; }
        public string URI { get; set; }
        public string Title { get; set; }
        public string ButtonTitle { get; set; }
        public string AssetName { get; set; }
        public string Product { get; set; }
        public string ProductRef { get; set; }
        public string OnProduct { get; set; }
        public string PersonalizedWith { get; set; }
        public string NotPersonalizedWith { get; set; }
        public bool Advertising { get; set; }
        public bool Abtest { get; set; }
        public bool Localized { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public int Priority { get; set; }
    }
}
