/*
 * Tests a room field for string equality with a filter value, for filter names that
 * BaseFilter.Matches has not registered.
 */
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.LocalAnubis {
    public class CustomFilter : BaseFilter {
        public string RoomFieldName;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CustomFilter(string roomFieldName) {
            RoomFieldName = roomFieldName;
        }

        /// <summary>
        /// The room's field, as a string, must equal the value.
        /// </summary>
        public override bool Match(JObject room, string value) {
            // A missing field gives null, which never equals a string value; a number compares by
            // its text, so 4 equals "4".
            return (string)room[RoomFieldName] == value;
        }

        public enum OperatorEnum {
            Equal,
            NotEqual
        }
    }
}
