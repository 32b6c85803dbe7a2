using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Newtonsoft.Json;

using Ixtarex.Engine;

namespace Ixtarex.Engine.UI.Diagnostics
{
    /// <summary>
    /// The debug menu's items, made from the static members marked [Debug] in the loaded
    /// assemblies: a method is an action, a bool property a switch, an enum property a toggle (a
    /// choice among more than two values), a number with [DebugRange] a slider.
    /// </summary>
    public class ReflectionDebugMenuData : DebugMenuData
    {
        private static ReflectionDebugMenuData instance = null;
        public static ReflectionDebugMenuData Instance
        {
            get { return instance; }
            private set { instance = value; }
        }

        /// <summary>
        /// File name used by Save and Load.
        /// </summary>
        private const string filename = "debugValues.json";

        /// <summary>
        /// The property of each item that has one, by the item's UID: Save writes their values.
        /// </summary>
        private Dictionary<string, PropertyInfo> properties = new Dictionary<string, PropertyInfo>();

        /// <summary>
        /// Private setter, so only this class sets IsLoaded.
        /// </summary>
        public bool IsLoaded
        {
            get;
            private set;
        }

        public ReflectionDebugMenuData()
        {
            Instance = this;
            // Only the engine and the assemblies built on it can mark members [Debug].
            Assembly engine = typeof(DebugAttribute).Assembly;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly != engine && !Array.Exists(assembly.GetReferencedAssemblies(), name => name.Name == engine.GetName().Name))
                {
                    continue;
                }
                foreach (Type type in GetTypes(assembly))
                {
                    foreach (MemberInfo member in type.GetMembers(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
                    {
                        DebugAttribute attribute = member.GetCustomAttribute<DebugAttribute>();
                        MenuItem item = attribute == null ? null : CreateItem(member, attribute.Category);
                        if (item != null)
                        {
                            AddItem(item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The types an assembly can load; those that need an absent assembly are left out.
        /// </summary>
        private static IEnumerable<Type> GetTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return Array.FindAll(e.Types, t => t != null);
            }
        }

        private MenuItem CreateItem(MemberInfo member, string category)
        {
            MethodInfo method = member as MethodInfo;
            if (method != null)
            {
                return new ActionMenuItem(method, category);
            }
            PropertyInfo property = member as PropertyInfo;
            if (property == null)
            {
                return null;
            }
            Type type = property.PropertyType;
            MenuItem item = null;
            if (type == typeof(bool))
            {
                item = new SwitchMenuItem(property, category);
            }
            else if (type.IsEnum && Enum.GetNames(type).Length > 2)
            {
                item = new ChoiceMenuItem(property, category);
            }
            else if (type.IsEnum)
            {
                item = new ToggleMenuItem(property, category);
            }
            else if (property.GetCustomAttribute<DebugRangeAttribute>() != null)
            {
                item = new SliderMenuItem(property, category);
            }
            if (item != null)
            {
                properties[item.UID] = property;
            }
            return item;
        }

        /// <summary>
        /// Gives each item its value saved in debugValues.json, once (again with forceLoad).
        /// forceLoad is false by default.
        /// </summary>
        public void Load(bool forceLoad = false)
        {
            if (IsLoaded && !forceLoad)
            {
                return;
            }
            string file = GameApplication.FindDataFile(filename);
            if (file != null)
            {
                Dictionary<string, object> values = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(file));
                foreach (MenuItem item in allItems)
                {
                    object value;
                    if (values != null && values.TryGetValue(item.UID, out value))
                    {
                        item.Load(value);
                    }
                }
            }
            IsLoaded = true;
        }

        /// <summary>
        /// Writes the value of each readable property to debugValues.json, where Load reads it.
        /// </summary>
        public void Save()
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (KeyValuePair<string, PropertyInfo> property in properties)
            {
                if (property.Value.CanRead)
                {
                    values[property.Key] = property.Value.GetValue(null);
                }
            }
            string file = GameApplication.FindDataFile(filename) ?? Path.Combine(GameApplication.Instance.DataPath, filename);
            File.WriteAllText(file, JsonConvert.SerializeObject(values, Formatting.Indented));
        }

        /// <summary>
        /// The names and the values of an enum type, in the same order.
        /// </summary>
        internal static object[] EnumValues(Type type, out string[] names)
        {
            names = Enum.GetNames(type);
            object[] values = new object[names.Length];
            Enum.GetValues(type).CopyTo(values, 0);
            return values;
        }

        /// <summary>
        /// A value read from JSON as the type of a property.
        /// </summary>
        internal static object ConvertValue(object value, Type type)
        {
            if (type.IsEnum)
            {
                return value is string ? Enum.Parse(type, (string)value) : Enum.ToObject(type, Convert.ToInt64(value));
            }
            return Convert.ChangeType(value, type);
        }
    }
}
