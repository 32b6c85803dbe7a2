/*
 * A menu that shows debug items in two scrollable lists: categories on the left and the current
 * category's items on the right. Pushing the menu supplies data if none was given and picks the
 * category. Adding it to the stage builds both lists, and removing it drops them, so they are
 * rebuilt on each display. The Data and Category setters can run before the lists exist: they
 * refresh the filtered items, and the list counts are applied once AddedToStage calls UpdateData.
 * DebugMenuData holds the items, and the categories in the order their first items were added.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public class DebugMenu : Menu, IFastAccess
    {
        private Sprite background;
        private DebugMenuData data;

        /// <summary>
        /// The items of the current category; row i of listViewItems shows filteredItems[i].
        /// </summary>
        private List<MenuItem> filteredItems;
        private ScrollableListView listViewItems;
        private ScrollableListView listViewCategories;
        private string currentCategory;

        private Textfield txtFilter;

        private Button btnClose;
        private Button btnCancel;
        private Button btnApply;

        public DebugMenuData Data
        {
            set
            {
                data = value;
                UpdateData();
            }
        }

        /// <summary>
        /// Multiplies every layout size: at 2, rows are 60 high, the category list is 200 wide and
        /// the item list 600 wide. It is read when the menu is added to the stage.
        /// </summary>
        protected float MenuScale = 2f;
        public string Category
        {
            set
            {
                currentCategory = value;
                UpdateItems();
            }
        }

        public DebugMenu()
        {
            Init();
        }

        protected virtual void Init()
        {
            AddedToStage += DebugMenu_AddedToStage;
            RemovedFromStage += DebugMenu_RemovedFromStage;
            Push += DebugMenu_Push;
        }

        /// <summary>
        /// On the stage the menu lays out its two lists, ten rows high: the categories on the left,
        /// the items of the current one on the right, a row each.
        /// </summary>
        void DebugMenu_AddedToStage(object sender, EventArgs e)
        {
            float rowHeight = 30 * MenuScale;
            float categoryWidth = 100 * MenuScale;
            float itemWidth = 300 * MenuScale;
            listViewCategories = new ScrollableListView(new TopAlignedList(), typeof(ListItem), new Rectangle(0, 0, categoryWidth, 10 * rowHeight));
            listViewCategories.CreateItemFunction = (index, args) => new ListItem { Width = categoryWidth, Height = rowHeight };
            listViewCategories.ItemData += CategoryDataHandler;
            // Tapping a category filters the items to that category's label.
            listViewCategories.ItemTap += (s, args) => Category = data.allCategories[args.ItemIndex].Label;
            AddChild(listViewCategories);

            listViewItems = new ScrollableListView(new TopAlignedList(), typeof(ListItem), new Rectangle(0, 0, itemWidth, 10 * rowHeight));
            listViewItems.X = categoryWidth;
            listViewItems.CreateItemFunction = (index, args) => new ListItem { Width = itemWidth, Height = rowHeight };
            listViewItems.ItemData += ItemDataHandler;
            AddChild(listViewItems);
            // Row counts that were skipped while the lists did not exist are applied here.
            UpdateData();
        }

        protected void DebugMenu_RemovedFromStage(object sender, EventArgs e)
        {
            RemoveChild(listViewCategories);
            RemoveChild(listViewItems);
            // With the lists nulled, UpdateData and UpdateItems skip the row counts until the menu
            // is added again.
            listViewCategories = null;
            listViewItems = null;
        }

        void TxtFilter_TextChanged(object sender, EventArgs args)
        {
        }

        /// <summary>
        /// The menu shows the debug members of the loaded assemblies unless it was given other data;
        /// the push parameter names the category to open.
        /// </summary>
        void DebugMenu_Push(object sender, MenuEventArgs e)
        {
            if (data == null)
            {
                // Reuses the ReflectionDebugMenuData built last; building a new one scans the
                // loaded assemblies and makes it the Instance.
                Data = ReflectionDebugMenuData.Instance ?? new ReflectionDebugMenuData();
            }
            // A missing or non-string parameter gives a null category, which shows every item.
            Category = e.Param as string;
        }

        void DebugMenu_Pop(object sender, EventArgs e)
        {
        }

        void DebugMenu_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        private void UpdateData()
        {
            if (listViewCategories != null && data != null)
            {
                listViewCategories.ItemCount = data.allCategories.Count;
            }
            UpdateItems();
        }

        /// <summary>
        /// The items of the current category (all of them with none).
        /// </summary>
        private void UpdateItems()
        {
            if (data == null)
            {
                return;
            }
            // Matching is by label; FindAll makes a new list each time, so row indexes follow the
            // current filter.
            filteredItems = data.allItems.FindAll(item => currentCategory == null || item.Category == currentCategory);
            if (listViewItems != null)
            {
                listViewItems.ItemCount = filteredItems.Count;
            }
        }

        protected void ItemDataHandler(object sender, ListViewItemEventArgs e)
        {
            // A row shows the item's name, and its control beside it.
            Sprite row = (Sprite)e.DisplayItem;
            // The row is emptied first, so filling it again does not add a second label and
            // control.
            row.RemoveAllChildren();
            Textfield label = new Textfield();
            label.Text = filteredItems[e.ItemIndex].Label;
            row.AddChild(label);
            // A new control is made each time the row is filled, and it covers the row's right
            // half.
            Control control = filteredItems[e.ItemIndex].CreateControl();
            control.X = row.Width / 2;
            control.Width = row.Width / 2;
            control.Height = row.Height;
            row.AddChild(control);
        }

        protected void CategoryDataHandler(object sender, ListViewItemEventArgs e)
        {
            Sprite row = (Sprite)e.DisplayItem;
            row.RemoveAllChildren();
            Textfield label = new Textfield();
            label.Text = data.allCategories[e.ItemIndex].Label;
            row.AddChild(label);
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
    /// Holds the menu's items and their categories, plus a DataChanged event that items raise
    /// through OnDataChanged.
    /// </summary>
    public class DebugMenuData
    {
        /// <summary>
        /// Internal so that DebugMenu reads both lists directly.
        /// </summary>
        internal List<MenuItem> allItems;
        internal List<MenuCategory> allCategories;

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
            // A category is added once, the first time an item with that label appears; items
            // themselves are not checked for duplicates.
            if (!allCategories.Exists(c => c.Label == item.Category))
            {
                allCategories.Add(new MenuCategory(item.Category));
            }
        }

        public void OnDataChanged()
        {
            // Raises DataChanged with no arguments; with no subscribers it does nothing.
            dataChanged?.Invoke();
        }
    }
}
