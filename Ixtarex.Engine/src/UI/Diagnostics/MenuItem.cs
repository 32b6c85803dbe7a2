/*
 * Base of every debug menu item: it names the item after a member and leaves each subclass to
 * build its control and to take saved values.
 */
using System.Reflection;

using Ixtarex.Engine.UI.Controls;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public abstract class MenuItem
    {
        public string UID
        {
            get;
            private set;
        }

        public string Label
        {
            get;
            private set;
        }

        public string Category
        {
            get;
            private set;
        }

        public MenuItem(MemberInfo memberInfo, string category)
        {
            // For a member Speed of a type Game.Tuning, the UID is "Game.Tuning.Speed"; saved
            // values are keyed by it, and overloads of one method share a UID.
            UID = memberInfo.DeclaringType.FullName + "." + memberInfo.Name;
            Label = memberInfo.Name;
            Category = category;
        }

        public abstract Control CreateControl();

        /// <summary>
        /// Takes a value saved in debugValues.json.
        /// </summary>
        public virtual void Load(object value)
        {
        }
    }

    public class MenuCategory
    {
        public string Label
        {
            get;
            private set;
        }

        public MenuCategory(string label)
        {
            Label = label;
        }
    }
}
