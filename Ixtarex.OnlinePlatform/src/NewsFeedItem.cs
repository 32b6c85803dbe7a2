/*
 * Holds one parsed news-feed entry: body text, links, an image asset name, an id, and its creation
 * and end dates. The setters are internal, so code outside this assembly can only read an item,
 * while code inside it, such as NewsFeedData.FromJson, fills it in.
 */
using System;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.OnlinePlatform
{
    [ObfuscationUntouchable]
    public class NewsFeedItem
    {
        public string Body
        {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] internal set;}

        public string RedirectLink
        {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] internal set;}

        public string YouTubeLink
        {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] internal set;}

        public string AssetName
        {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] internal set;}

        public string Title
        {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] internal set;}

        public string Id
        {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] internal set;}

        public DateTime CreationDate
        {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] internal set;}

        /// <summary>
        /// NewsFeedData treats a default DateTime here as an entry with no end date and drops it.
        /// Every item in its Items list therefore carries a non-default value.
        /// </summary>
        public DateTime EndDate
        {[MethodImpl(MethodImplOptions.NoInlining)] get;[MethodImpl(MethodImplOptions.NoInlining)] internal set;}
    }
}
