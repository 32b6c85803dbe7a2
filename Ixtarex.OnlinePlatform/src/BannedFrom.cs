using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Util;
using Ixtarex.Collections;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// BannedFrom RoutedEventArgs.
    /// Use <see cref="BannedFrom(string, string, string)"/> for normal cases, and
    /// use <see cref="BannedFrom(string, string, string, string)"/> if error occured while doing a ban check.
    /// </summary>
    public class BannedFrom : RoutedEventArgs
    {
        /// <summary>
        /// The private setters carry JsonProperty so Json.NET can fill them when deserializing
        /// through the parameterless constructor.
        /// </summary>
        [JsonProperty]
        public string From { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        [JsonProperty]
        public string AssetName { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        [JsonProperty]
        public string TextId { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        [JsonProperty]
        public string DebugError { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        [JsonProperty]
        public JObject BanAssets { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// A ban from "all" shuts the player out of the whole game, not one feature.
        /// </summary>
        public bool IsFullyBanned
        {
            get { return string.Equals(From, "all", System.StringComparison.OrdinalIgnoreCase); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public BannedFrom()
        {
        }

        /// <summary>
        /// Calls with three strings bind here, giving DebugError "" and BanAssets null. A literal
        /// null as the fourth argument is ambiguous between the two overloads and does not compile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BannedFrom(string from, string assetName, string textId, string debugError = "")
        {
            From = from;
            AssetName = assetName;
            TextId = textId;
            DebugError = debugError;
        }

        /// <summary>
        /// Leaves DebugError null, unlike the string overload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public BannedFrom(string from, string assetName, string textId, JObject assets)
        {
            From = from;
            AssetName = assetName;
            TextId = textId;
            BanAssets = assets;
        }
    }
}
