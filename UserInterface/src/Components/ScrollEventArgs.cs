/*
 * Carries a list's scroll range and its position as a percent of that range.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Animation;

namespace UserInterface.Components
{
    /// <summary>
    /// A scroll of a list: the list that scrolls and how far.
    /// </summary>
    public delegate void ScrollDelegate(object sender, ScrollEventArgs e);

    public class ScrollEventArgs : EventArgs
    {
        #region Fields

        public float MaxPosition;
        public float Percent;

        #endregion

        #region Constructors

        public ScrollEventArgs(Vector2 deltaPos, Vector2 lastPos, ScrollableListBase list)
        {
            // Content 1000 in an owner of 400 gives MaxPosition 600, and lastPos.Y of -300 gives
            // Percent 50. Content that fits gives MaxPosition 0 and a non-finite Percent.
            MaxPosition = (float)(list.ContentSize - list.OwnerSize);
            Percent = System.Math.Abs(lastPos.Y * 100 / MaxPosition);
        }

        #endregion
    }
}
