using System;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Controls
{
    /// <summary>
    /// A list clip of the movies whose items stand one under the other in its pane, which scrolls
    /// them; its shadows show where more items are above or below.
    /// </summary>
    public class ScrollPane : MovieClip
    {
        private readonly List<DisplayObject> items = new List<DisplayObject>();
        private readonly Dictionary<string, Action<object>> listeners = new Dictionary<string, Action<object>>();

        /// <summary>
        /// How far the items are scrolled, from the top of the first.
        /// </summary>
        private float scroll;

        /// <summary>
        /// The top and the bottom shadow, as the symbol holds them.
        /// </summary>
        public Sprite shadow1 => GetChildByName<Sprite>("shadow1");
        public Sprite shadow2 => GetChildByName<Sprite>("shadow2");

        /// <summary>
        /// The items leave the pane.
        /// </summary>
        public void Clear()
        {
            foreach (DisplayObject item in items)
                RemoveChild(item);
            items.Clear();
            scroll = 0f;
        }

        /// <summary>
        /// The item goes under the others; with a fixed size, it keeps the size it has.
        /// </summary>
        public void AddItemWithFixedSize(DisplayObject item, bool fixedSize)
        {
            float y = 0f;
            foreach (DisplayObject other in items)
                y += other.Height;
            item.Y = y;
            if (!fixedSize && items.Count > 0)
                item.Width = items[0].Width;
            items.Add(item);
            AddChild(item);
        }

        /// <summary>
        /// The pane lays its items out again from the scroll, and its listeners hear the new scroll.
        /// </summary>
        public void RefreshPane()
        {
            float y = -scroll;
            foreach (DisplayObject item in items)
            {
                item.Y = y;
                y += item.Height;
            }
            Action<object> scrolled;
            if (listeners.TryGetValue(Rekord.NEW_SCROLL, out scrolled))
                scrolled?.Invoke(this);
        }

        /// <summary>
        /// How far the pane is scrolled, from 0 (at the top, or items that fit) to 1 (at the bottom).
        /// </summary>
        public float ScrollRatio()
        {
            float contentHeight = 0f;
            foreach (DisplayObject item in items)
                contentHeight += item.Height;
            float range = contentHeight - Height;
            return range > 0f ? Math.Min(1f, scroll / range) : 0f;
        }

        /// <summary>
        /// The handler hears the pane's events of that name (Rekord's).
        /// </summary>
        public void AddEventListener(string type, Action<object> handler)
        {
            Action<object> current;
            listeners.TryGetValue(type, out current);
            listeners[type] = current + handler;
        }

        public void RemoveEventListener(string type, Action<object> handler)
        {
            Action<object> current;
            if (listeners.TryGetValue(type, out current))
                listeners[type] = current - handler;
        }
    }

    /// <summary>
    /// The events a scroll pane raises, by name.
    /// </summary>
    public static class Rekord
    {
        /// <summary>
        /// The pane's scroll changed.
        /// </summary>
        public const string NEW_SCROLL = "newScroll";
    }
}
