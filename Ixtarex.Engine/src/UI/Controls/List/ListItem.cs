using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// An item of a scrollable list: its index in the list, how far it is from where the list
    /// stands, and whether it is selected (an item's clip shows the state by overriding Selected).
    /// </summary>
    public class ListItem : MovieClip
    {
        public virtual bool Selected { get; set; }

        /// <summary>
        /// The item's place in the list's selection, the oldest 0; -1 when it is not selected.
        /// </summary>
        public int SelectionOrder { get; private set; } = -1;

        /// <summary>
        /// How far the item is from where the list stands, as the list last moved it.
        /// </summary>
        public float Distance { get; set; }

        /// <summary>
        /// The data the item was made to show, and its type, as its skin last composed it (null
        /// once the list let it go).
        /// </summary>
        public CreateItemCallbackArgs ItemData;

        /// <summary>
        /// The data the item shows (null when it shows none).
        /// </summary>
        public object DataItem => ItemData?.Data;

        public ListItemSkin Skin { get; }

        /// <summary>
        /// The item is kept by a pool of its own for reuse: the list hands it other data rather
        /// than replacing it when the item type of its place changes.
        /// </summary>
        public bool IsPooled { get; set; }

        /// <summary>
        /// A size the item keeps whatever its content (NaN: none, its size is its content's).
        /// </summary>
        public float FixedWidth { get; set; } = float.NaN;

        public float FixedHeight { get; set; } = float.NaN;

        /// <summary>
        /// The room the item keeps around it, beside the list's spacing.
        /// </summary>
        public ItemMargins Margins { get; } = new ItemMargins();

        public float LeftMargin => Margins.Left;

        public float RightMargin => Margins.Right;

        public float TopMargin => Margins.Top;

        public float BottomMargin => Margins.Bottom;

        /// <summary>
        /// Where the item's registration point stands from its top left corner.
        /// </summary>
        public float XRegistration { get; set; }

        public float YRegistration { get; set; }

        /// <summary>
        /// The handlers of the item's touches by name: ListEventNames.ItemTouch runs when a touch
        /// begins on the item.
        /// </summary>
        private Dictionary<string, TouchEventHandler> touchListeners;

        public ListItem()
        {
            Skin = new ListItemSkin(this);
            MouseEnabled = true;
            TouchBegin += (sender, e) =>
            {
                TouchEventHandler handler = null;
                touchListeners?.TryGetValue(ListEventNames.ItemTouch, out handler);
                handler?.Invoke(this, e);
            };
        }

        /// <summary>
        /// Shows the item selected or not; its place in the selection is kept when it changed.
        /// </summary>
        public void SetSelection(bool selected, int order, bool orderChanged)
        {
            Selected = selected;
            if (orderChanged || !selected)
                SelectionOrder = selected ? order : -1;
        }

        /// <summary>
        /// A disposed item's transition no longer runs.
        /// </summary>
        public override void Dispose()
        {
            RemoveAnimationListener(ItemEventNames.Transition);
            base.Dispose();
        }

        /// <summary>
        /// Runs the handler on the item's touches of that name, in place of one of that name.
        /// </summary>
        public void SetTouchListener(string name, TouchEventHandler handler)
        {
            if (touchListeners == null)
                touchListeners = new Dictionary<string, TouchEventHandler>();
            touchListeners[name] = handler;
        }

        /// <summary>
        /// Whether the handler runs under that name: on the item's touches, or once a frame (an
        /// animation of the item).
        /// </summary>
        public bool HasEventListener(string name, Delegate handler)
        {
            TouchEventHandler touch = null;
            if (touchListeners != null && touchListeners.TryGetValue(name, out touch) && touch.Equals(handler))
                return true;
            return HasAnimationListener(name, handler);
        }
    }

    /// <summary>
    /// The room a list item keeps on each side.
    /// </summary>
    public class ItemMargins
    {
        public float Left;

        public float Top;

        public float Right;

        public float Bottom;
    }

    /// <summary>
    /// What the list made an item with: the data it shows and the item type of its place.
    /// </summary>
    public class CreateItemCallbackArgs
    {
        public object Data;

        public Type Type;

        public CreateItemCallbackArgs(object data, Type type)
        {
            Data = data;
            Type = type;
        }
    }

    /// <summary>
    /// What shows a list item by its state: the data it shows. Composed, the item shows the data
    /// (fading in when the data is new); a removed skin shows none.
    /// </summary>
    public class ListItemSkin
    {
        private readonly ListItem item;

        public CreateItemCallbackArgs ItemData;

        public bool Removed;

        public ListItemSkin(ListItem item)
        {
            this.item = item;
        }

        public void ComposeByState()
        {
            CreateItemCallbackArgs shown = Removed ? null : ItemData;
            if (shown != null && shown != item.ItemData && (item.ItemData == null || item.ItemData.Data != shown.Data))
                ItemManager.StartTransition(item);
            item.ItemData = shown;
        }
    }
}
