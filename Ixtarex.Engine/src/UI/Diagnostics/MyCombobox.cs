/*
 * A control made of a label above a scrollable list of strings, three rows high. Items hands the
 * strings to the list, whose ItemData callback writes each string into the text field of its row.
 * When the list's current index changes, the index is stored and ValueChanged is raised. Setting
 * SelectedIndex from code moves the list but raises no event, and Items displays the list from the
 * stored index, so SelectedIndex is best set first, as ChoiceMenuItem does.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Controls.List;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;

using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public class MyComboBox : Control, IFastAccess
    {
        /// <summary>
        /// Starts at 0 and follows either the setter or the list's own index changes.
        /// </summary>
        protected int selectedIndex;

        private EventHandler valueChangedHandler;
        public event EventHandler ValueChanged
        {
            add
            {
                valueChangedHandler += value;
            }

            remove
            {
                valueChangedHandler -= value;
            }
        }

        protected List<string> items;

        /// <summary>
        /// The item chosen. Setting it shows the list from that item, which becomes the main one.
        /// </summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                // Stored and pushed to the list without raising ValueChanged.
                selectedIndex = value;
                listView.DataIndex = value;
            }
        }

        /// <summary>
        /// Write-only from outside. The list is taken as a List&lt;string&gt;, one row an item.
        /// </summary>
        public List<string> Items
        {
            set
            {
                items = value;
                // The list must not be null, since its Count sets the row count.
                listView.ItemCount = items.Count;
                listView.DisplayList(selectedIndex);
            }
        }

        protected Textfield label;
        public Textfield Textfield
        {
            get { return label; }
        }

        public string Label
        {
            set
            {
                label.Text = value;
            }
        }

        private Rectangle listBounds;
        private ListSettings settings;
        private ScrollableListView listView;



        public ScrollableListView ListView
        {
            get { return listView; }
        }

        /// <summary>
        /// The label over a list of rows as high as it, a text field each; the item the list settles
        /// on is chosen.
        /// </summary>
        public MyComboBox()
        {
            label = new Textfield();
            label.Width = 200;
            label.Height = 20;
            AddChild(label);

            // The list sits just under the label, as wide as it and three rows high: at y 20, 200
            // wide and 60 high.
            listBounds = new Rectangle(0, label.Height, label.Width, label.Height * 3);
            settings = new ListSettings(new TopAlignedList(), typeof(ListItem), listBounds);
            listView = new ScrollableListView(settings);
            listView.CreateItemFunction = (index, args) =>
            {
                ListItem row = new ListItem { Width = listBounds.Width, Height = label.Height };
                // ListView_ItemData relies on this text field being the row's first child.
                row.AddChild(new Textfield { Width = listBounds.Width, Height = label.Height });
                return row;
            };
            listView.ItemData += ListView_ItemData;
            listView.IndexChanged += ListView_IndexChanged;
            AddChild(listView);
        }


        void ListView_IndexChanged(object sender, ListViewIndexEventArgs e)
        {
            // selectedIndex is updated before ValueChanged is raised, so handlers read the new
            // index.
            selectedIndex = e.CurrentIndex;
            valueChangedHandler?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// A row's text comes from items by its data index, so Items must be set before the list
        /// asks for rows.
        /// </summary>
        void ListView_ItemData(object sender, ListViewItemEventArgs e)
        {
            ((Textfield)((ListItem)e.DisplayItem).GetChildAt(0)).Text = items[e.ItemIndex];
        }

        private void ItemDistance(DisplayObject displayItem, float distance)
        {
        }

        #region IFastAccess implementation
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion IFastAccess implementation
    }
}
