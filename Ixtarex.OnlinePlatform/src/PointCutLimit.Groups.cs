using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
    public partial class PointCutLimit
    {
        /// <summary>
        /// The limits of each fatigue group: {"group": [{"Max": 3, "Interval": "1.00:00:00"}, …]};
        /// a group that is not an array has no limits.
        /// </summary>
        public static IDictionary<string, IEnumerable<PointCutLimit>> MakeLimitationsDictionary(JObject groups = null)
        {
            var dictionary = new Dictionary<string, IEnumerable<PointCutLimit>>();
            if (groups == null)
            {
                return dictionary;
            }
            foreach (var group in groups.Properties())
            {
                var limits = group.Value as JArray;
                dictionary[group.Name] = limits == null ? new List<PointCutLimit>() : limits.Select(x => new PointCutLimit(x as JObject)).ToList();
            }
            return dictionary;
        }
    }
}
