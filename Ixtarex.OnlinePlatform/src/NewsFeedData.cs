/*
 * Builds a newest-first list of NewsFeedItem objects from the "feeds" array of a news-feed
 * configuration, and skips entries whose end date converts to the default DateTime. The
 * constructor hands that array to FromJson, which replaces Items in a single assignment.
 */
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    [ObfuscationUntouchable]
    public partial class NewsFeedData
    {
        public List<NewsFeedItem> Items
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NewsFeedData(JToken newsFeedConfiguration)
        {
            // If "feeds" is missing or is not an array, the as cast gives null and Select then
            // throws ArgumentNullException.
            FromJson(newsFeedConfiguration["feeds"] as JArray);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void FromJson(JArray feeds)
        {
            // Convert.ToDateTime turns a null string into DateTime.MinValue, which equals new
            // DateTime(), so any entry whose "enddate" reads as null is dropped. With three
            // entries and one such, two remain, sorted with the latest CreationDate first. Date
            // text that cannot be parsed throws FormatException.
            Items = feeds.Select((newFeedsItem) =>
            {
                return new NewsFeedItem()
                {
                    Body = newFeedsItem.GetAsOrDefault<string>("body"),
                    RedirectLink = newFeedsItem.GetAsOrDefault<string>("linkout"),
                    YouTubeLink = newFeedsItem.GetAsOrDefault<string>("youtubeid"),
                    AssetName = newFeedsItem.GetAsOrDefault<string>("image"),
                    Title = newFeedsItem.GetAsOrDefault<string>("title"),
                    Id = newFeedsItem.GetAsOrDefault<string>("id"),
                    CreationDate = Convert.ToDateTime(newFeedsItem.GetAsOrDefault<string>("creationdate")),
                    EndDate = Convert.ToDateTime(newFeedsItem.GetAsOrDefault<string>("enddate")),
                };
            }).Where((item) => !item.EndDate.Equals(new DateTime())).OrderByDescending((item) => item.CreationDate).ToList<NewsFeedItem>();
        }
    }
}
