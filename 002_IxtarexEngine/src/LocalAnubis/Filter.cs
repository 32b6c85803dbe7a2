using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.LocalAnubis {
    public class Filter<RoomFieldType> : BaseFilter {
        /// <summary>
        /// Name of the room JSON field whose value goes to Comparator, together with the filter's
        /// string value.
        /// </summary>
        public string RoomFieldName;

        public Func<RoomFieldType, string, bool> Comparator;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Filter(string roomFieldName, Func<RoomFieldType, string, bool> comparator) {
        }
    }
}
