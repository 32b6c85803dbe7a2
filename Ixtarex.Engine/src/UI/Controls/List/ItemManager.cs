using System;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Controls.List
{
    /// <summary>
    /// The names of the animations a list runs on its items.
    /// </summary>
    public static class ItemEventNames
    {
        public const string Transition = "Transition";
    }

    /// <summary>
    /// The transitions of the list items: an item composed anew (shown for other data) fades in
    /// over TransitionTime seconds, once a frame while its list shows it.
    /// </summary>
    public static class ItemManager
    {
        public const float TransitionTime = 0.15f;

        private static readonly List<ListItem> items = new List<ListItem>();

        private static long lastStep = Environment.TickCount64;

        internal static void StartTransition(ListItem item)
        {
            item.Alpha = 0;
            if (!items.Contains(item))
                items.Add(item);
        }

        /// <summary>
        /// Each item listens under the same name, so the step is taken by the time gone since the
        /// last one (nothing more within a frame).
        /// </summary>
        public static void OnItemTransition(object sender, EventArgs e)
        {
            long now = Environment.TickCount64;
            float step = (now - lastStep) / 1000f / TransitionTime;
            lastStep = now;
            for (int i = items.Count - 1; i >= 0; i--)
            {
                ListItem item = items[i];
                item.Alpha = System.Math.Min(1, item.Alpha + step);
                if (item.Alpha >= 1 || item.Parent == null)
                {
                    item.Alpha = 1;
                    items.RemoveAt(i);
                }
            }
        }
    }
}
