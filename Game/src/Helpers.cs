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

        // The call forms of the game on a GameObject (GetComponent is the engine's own). "recursive" also looks through the object's subtree;
        // "includeInactive" false leaves out the objects that are disabled (with what is under them).
        public static T FindComponent<T>(this GameObject go, bool recursive = false) where T : class => go.GetComponent<T>(recursive);

        public static T FindComponent<T>(this GameObject go, Func<T, bool> predicate) where T : class => go.Components.OfType<T>().FirstOrDefault(predicate);

        public static bool FindComponent<T>(this GameObject go, out T component) where T : class => (component = go.GetComponent<T>()) != null;

        public static IEnumerable<T> FindComponents<T>(this GameObject go, Func<T, bool> predicate = null) where T : class => go.Components.OfType<T>().Where(c => predicate == null || predicate(c));

        public static T FindComponent<T>(this Component component, bool recursive = false) where T : class => component.GameObject.GetComponent<T>(recursive);

        public static bool TryGetComponent<T>(this GameObject go, out T component) where T : class => (component = go.GetComponent<T>()) != null;

        public static IEnumerable<GameObject> SelfAndChildren(this GameObject go, bool includeInactive = true) => includeInactive || go.Enabled ? new[] { go }.Concat(go.Children.SelectMany(child => child.SelfAndChildren(includeInactive))) : Enumerable.Empty<GameObject>();

        public static T GetComponentInChildren<T>(this GameObject go, bool includeInactive = false) where T : class => go.GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public static T GetComponentRecursive<T>(this GameObject go) where T : class => go.GetComponentInChildren<T>();

        public static T GetComponentInSelfOrChild<T>(this GameObject go) where T : class => go.GetComponent<T>(true);

        // A script's runtime: the object that runs it (its owner's game object).
        extension(Ixtarex.Sequences.IScriptContext context)
        {
            public GameObject runtime => (GameObject)context.GetScriptOwner().GetGameObject();
        }


        public static T GetComponentInChildren<T>(this GameObject go, string name) where T : class => go.SelfAndChildren().Where(o => o.Name == name).SelectMany(o => o.Components.OfType<T>()).FirstOrDefault();

        public static IEnumerable<T> GetComponentsInChildren<T>(this GameObject go, bool includeInactive = false) where T : class => go.SelfAndChildren(includeInactive).SelectMany(o => o.Components.OfType<T>());

        public static IEnumerable<Component> GetComponentsInChildren(this GameObject go, Type type) => go.SelfAndChildren().SelectMany(o => o.Components).Where(type.IsInstanceOfType);

        public static ComponentType GetComponent<ComponentType>(this IEnumerable<ComponentType> queryObj, Func<ComponentType, bool> selector) where ComponentType : Component
        {
            // Returns the first match, or null when nothing matches.
            return queryObj.FirstOrDefault(selector);
        }

        /// <summary>
        /// Keeps only the entries whose key still has an object (the object the selector gives for
        /// it is not null).
        /// </summary>
        public static void DiffMaintainKeys<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, Func<TKey, GameObject> objectOf)
        {
            foreach (var key in dictionary.Keys.Where(k => objectOf(k) == null).ToList())
                dictionary.Remove(key);
        }

        /// <summary>
        /// The value stored under the key; a missing key fails the project's assertion.
        /// </summary>
        public static TValue GetAndAssertValue<TKey, TValue>(this IDictionary<TKey, TValue> dictionary, TKey key)
        {
            TValue value;
            bool found = dictionary.TryGetValue(key, out value);
            Ixtarex.Log.Assert(found, "No value for key " + key);
            return value;
        }

        /// <summary>
        /// The value stored under the second key in the dictionary stored under the first.
        /// </summary>
        public static TValue GetAndAssertValue<TKey, TInnerKey, TValue>(this IDictionary<TKey, Dictionary<TInnerKey, TValue>> dictionary, TKey key, TInnerKey innerKey)
        {
            return dictionary.GetAndAssertValue(key).GetAndAssertValue(innerKey);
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
