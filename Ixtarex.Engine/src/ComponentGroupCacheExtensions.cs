using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// The world's groups by key (World's group cache): a component joins, leaves or changes its
    /// active state in each of them at once.
    /// </summary>
    public static class ComponentGroupCacheExtensions
    {
        /// <summary>
        /// The component joins the groups that take its type (its type's table knows them).
        /// </summary>
        public static void Add(this ConcurrentDictionary<ComponentGroup.Key, ComponentGroup> groups, Component component)
        {
            ComponentGroupTable table = component.World.GetGroupTable(component.GetType());
            foreach (ComponentGroup group in groups.Values.ToArray())
            {
                if (table.Includes(group))
                    group.OnComponentAdded(component);
            }
        }

        /// <summary>
        /// The component leaves every group.
        /// </summary>
        public static void Remove(this ConcurrentDictionary<ComponentGroup.Key, ComponentGroup> groups, Component component)
        {
            foreach (ComponentGroup group in groups.Values.ToArray())
                group.Remove(component);
        }

        /// <summary>
        /// The active-only groups that take the component's type follow its active state.
        /// </summary>
        public static void UpdateGroupMembership(this ConcurrentDictionary<ComponentGroup.Key, ComponentGroup> groups, Component component)
        {
            ComponentGroupTable table = component.World.GetGroupTable(component.GetType());
            foreach (ComponentGroup group in groups.Values.ToArray())
            {
                if (table.Includes(group))
                    group.UpdateMembership(component);
            }
        }

        /// <summary>
        /// The groups, one for each key the selector gives, as a copy that stays valid while the
        /// cache changes.
        /// </summary>
        public static IEnumerable<ComponentGroup> Flatten(this ConcurrentDictionary<ComponentGroup.Key, ComponentGroup> groups, Func<KeyValuePair<ComponentGroup.Key, ComponentGroup>, ComponentGroup.Key> key)
        {
            return groups.ToArray().GroupBy(key, new ComponentGroup.Key.EqualityComparer()).Select(entry => entry.First().Value).ToArray();
        }
    }
}
