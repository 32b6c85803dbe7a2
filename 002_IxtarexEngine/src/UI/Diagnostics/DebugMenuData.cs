using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Diagnostics
{
    /// <summary>
    /// Holds every item and category. The lists are internal, so DebugMenu can read them without a
    /// public getter.
    /// </summary>
    public class DebugMenuData
    {
        internal List<MenuItem> allItems;
        internal List<MenuCategory> allCategories;

        /// <summary>
        /// Takes no arguments, so listeners must read the data again themselves.
        /// </summary>
        public delegate void DataChangedDelegate();

        private DataChangedDelegate dataChanged;
        public event DataChangedDelegate DataChanged
        {
            add
            {
                dataChanged += value;
            }

            remove
            {
                dataChanged -= value;
            }
        }

        public DebugMenuData()
        {
            allItems = new List<MenuItem>();
            allCategories = new List<MenuCategory>();
        }

        /// <summary>
        /// The item's category is listed with the first item of it.
        /// </summary>
        public void AddItem(MenuItem item)
        {
            allItems.Add(item);
            if (!allCategories.Exists(c => c.Label == item.Category))
            {
                allCategories.Add(new MenuCategory(item.Category));
            }
        }

        /// <summary>
        /// Public, so any caller can raise DataChanged.
        /// </summary>
        public void OnDataChanged()
        {
            dataChanged?.Invoke();
        }
    }
}
