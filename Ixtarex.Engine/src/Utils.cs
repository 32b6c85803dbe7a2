using System;
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Collection helpers of the serializers: the keys of a dictionary, or the items of a set or a
    /// sequence, handed one by one to an action; the value of a dictionary by its key.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// The index the in-game browser knows the language of that culture code by ("en-US",
        /// else its language "en") goes to the callback; a code of no known language gives none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void parseIndexForNativeIGB(string culture, Action<int> callback)
        {
            var language = LanguageInfo.Languages.Find(l => l.LanguageCode == culture)
                ?? LanguageInfo.Languages.Find(l => culture.StartsWith(l.LanguageCode + "-"));
            if (language != null)
                callback(language.LanguageIndex);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ForEach(IDictionary dictionary, Action<object> action)
        {
            foreach (object key in dictionary.Keys)
                action(key);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ForEach(Ixtarex.Collections.ISet set, Action<object> action)
        {
            ForEach((IEnumerable)set, action);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ForEach(IEnumerable items, Action<object> action)
        {
            foreach (object item in items)
                action(item);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static object Get(this IDictionary dictionary, object key)
        {
            return dictionary[key];
        }

        /// <summary>
        /// Whether a member of the type is written with its object: not one marked [NonSerialized]
        /// or [Browsable(false)].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsFieldOrPropertySerializable(Type type, Ixtarex.Util.FieldOrPropertyInfo info)
        {
            return !info.MemberInfo.IsDefined(typeof(NonSerializedAttribute), true)
                && info.MemberInfo.GetCustomAttribute<System.ComponentModel.BrowsableAttribute>()?.Browsable != false;
        }

        /// <summary>
        /// The attribute T the type carries (its own or inherited), or null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T GetAttribute<T>(Type type) where T : Attribute
        {
            return type.GetCustomAttribute<T>(true);
        }
    }
}
