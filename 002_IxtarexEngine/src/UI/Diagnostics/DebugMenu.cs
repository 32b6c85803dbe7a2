using System;
using System.Collections.Generic;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Diagnostics
{
    /// <summary>
    /// Debug menu with one list view for categories and one for items, a filter text field, and
    /// Close, Cancel and Apply buttons.
    /// </summary>
    public class DebugMenu : Menu, IFastAccess
    {
        private Sprite background;
        private DebugMenuData data;

        /// <summary>
        /// The items currently listed, as opposed to DebugMenuData.allItems, which holds every
        /// item.
        /// </summary>
        private List<MenuItem> filteredItems;
        private ScrollableListView listViewItems;
        private ScrollableListView listViewCategories;
        private string currentCategory;

        private Textfield txtFilter;

        private Button btnClose;
        private Button btnCancel;
        private Button btnApply;

        /// <summary>
        /// Write-only. The menu's data can be replaced but not read back through this member.
        /// </summary>
        public DebugMenuData Data
        {
            set
            {
            }
        }

        /// <summary>
        /// protected, so subclasses can change the default scale of 2.
        /// </summary>
        protected float MenuScale = 2f;
        /// <summary>
        /// Write-only, like Data.
        /// </summary>
        public string Category
        {
            set
            {
            }
        }

        public DebugMenu()
        {
        }

        /// <summary>
        /// protected virtual, so subclasses can extend setup.
        /// </summary>
        protected virtual void Init()
        {
        }

        void DebugMenu_AddedToStage(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Unlike the AddedToStage handler, this one is protected, so subclasses can call it.
        /// </summary>
        protected void DebugMenu_RemovedFromStage(object sender, EventArgs e)
        {

        }

        void TxtFilter_TextChanged(object sender, EventArgs args)
        {
        }

        void DebugMenu_Push(object sender, MenuEventArgs e)
        {
        }

        void DebugMenu_Pop(object sender, EventArgs e)
        {
        }

        void DebugMenu_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        private void UpdateData()
        {
        }

        private void UpdateItems()
        {
        }

        /// <summary>
        /// Both list-data handlers are protected, so subclasses can reuse them.
        /// </summary>
        protected void ItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        protected void CategoryDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        public override void UpdateLayout()
        {
        }

        #region IFastAccess implementation
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion IFastAccess implementation
    } //end DebugMenu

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
