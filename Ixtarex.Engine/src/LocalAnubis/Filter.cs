/*
 * Tests a room field, converted to RoomFieldType, against a filter value with a comparator;
 * BaseFilter registers its built-in filters as instances of this class.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.LocalAnubis {
    public class Filter<RoomFieldType> : BaseFilter {
        public string RoomFieldName;

        public Func<RoomFieldType, string, bool> Comparator;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Filter(string roomFieldName, Func<RoomFieldType, string, bool> comparator) {
            RoomFieldName = roomFieldName;
            Comparator = comparator;
        }

        public override bool Match(JObject room, string value) {
            var field = room[RoomFieldName];
            // A missing or JSON-null field reaches the comparator as default(RoomFieldType), which
            // is null for the nullable and reference types BaseFilter uses. Otherwise ToObject
            // converts the field: for example, capacity 6 becomes int? 6.
            return Comparator(field == null || field.Type == JTokenType.Null ? default(RoomFieldType) : field.ToObject<RoomFieldType>(), value);
        }
    }
}
