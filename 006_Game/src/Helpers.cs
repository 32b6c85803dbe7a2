using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    public static class Helpers
    {
        public static IEnumerable<ComponentType> GetComponents<ComponentType>(this GameObject go) where ComponentType : Component
        {
            // Uses IsAssignableFrom, so components of derived types match as well.
            return go.Components.Where(c => typeof(ComponentType).IsAssignableFrom(c.GetType())).SafeSelect(c => c as ComponentType);
        }

        public static ComponentType GetComponent<ComponentType>(this IEnumerable<ComponentType> queryObj, Func<ComponentType, bool> selector) where ComponentType : Component
        {
            // Returns the first match, or null when nothing matches.
            return queryObj.FirstOrDefault(selector);
        }

        public static EnumType ToEnum<EnumType>(this string en)
            where EnumType : struct, IConvertible
        {
            var enumType = typeof(EnumType);

            var names = Enum.GetNames(enumType);
            // Matches declared names ignoring case under the current culture. First throws when no
            // name matches, and numeric strings never match.
            var s = names.First(_s => String.Equals(_s, en, StringComparison.CurrentCultureIgnoreCase));

            return (EnumType)Enum.Parse(enumType, s);
        }
    }
}
