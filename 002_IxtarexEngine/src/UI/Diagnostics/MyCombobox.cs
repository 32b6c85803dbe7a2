using System;
using System.Collections.Generic;

using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Events;

using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Diagnostics
{
    /// <summary>
    /// Combo box made of a text label and a scrollable list view.
    /// </summary>
    public class MyComboBox : Control, IFastAccess
    {
        /// <summary>
        /// protected, so subclasses can reach the selected index and the item list directly.
        /// </summary>
        protected int selectedIndex;

        private EventHandler valueChangedHandler;
        public event EventHandler ValueChanged
        {
            add
            {
            }

            remove
            {
            }
        }

        protected List<string> items;

        /// <summary>
        /// Write-only from outside. Nothing here exposes a getter for the index.
        /// </summary>
        public int SelectedIndex
        {
            set
            {
            }
        }

        /// <summary>
        /// Write-only from outside. The list is taken as a List&lt;string&gt;.
        /// </summary>
        public List<string> Items
        {
            set
            {
            }
        }

        protected Textfield label;
        /// <summary>
        /// The property has the same name as its type. Inside this class, Textfield can mean either
        /// the property or the type, depending on context.
        /// </summary>
        public Textfield Textfield
        {
            get;
        }

        /// <summary>
        /// Label takes a string. It is a separate member from the protected label Textfield field.
        /// </summary>
        public string Label
        {
            set
            {
            }
        }

        private Rectangle listBounds;
        private ListSettings settings;
        private ScrollableListView listView;



        public ScrollableListView ListView
        {
            get;
        }

        public MyComboBox()
        {
        }


        void ListView_IndexChanged(object sender, ListViewIndexEventArgs e)
        {
        }

        void ListView_ItemData(object sender, ListViewItemEventArgs e)
        {
        }

        private void ItemDistance(DisplayObject displayItem, float distance)
        {
        }

        #region IFastAccess implementation
        /// <summary>
        /// Static, so every combo box shares one token map.
        /// </summary>
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion IFastAccess implementation
    }
}
