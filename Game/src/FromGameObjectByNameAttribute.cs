using System;
using System.Linq;
using System.Reflection;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// Marks a component's field to be filled with the component of the field's type found on the
    /// object at Name (a path from the level's root); with LookInRootIfNotFound, the first such
    /// component anywhere under the root when that object is missing or lacks one. Resolve fills
    /// the marked fields of a component.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    internal class FromGameObjectByNameAttribute : Attribute
    {
        public FromGameObjectByNameAttribute(string name, bool lookInRootIfNotFound = false)
        {
            Name = name;
            LookInRootIfNotFound = lookInRootIfNotFound;
        }

        public string Name { get; private set; }

        public bool LookInRootIfNotFound { get; private set; }

        /// <summary>
        /// Fills each marked field of the component from its world; a field with nothing found is
        /// left null.
        /// </summary>
        public static void Resolve(Component component)
        {
            GameObject root = component.World.Root;
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                FromGameObjectByNameAttribute from = field.GetCustomAttribute<FromGameObjectByNameAttribute>();
                if (from == null)
                    continue;

                GameObject named = root.Find(from.Name);
                object found = named != null ? named.Components.FirstOrDefault(c => field.FieldType.IsInstanceOfType(c)) : null;
                if (found == null && from.LookInRootIfNotFound)
                    found = root.AllChildren.SelectMany(o => o.Components).FirstOrDefault(c => field.FieldType.IsInstanceOfType(c));
                field.SetValue(component, found);
            }
        }
    }
}
