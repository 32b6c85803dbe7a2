using System;
using System.Reflection;

using Ixtarex.Engine.Math;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Geom;

namespace Ixtarex.Engine.UI.Diagnostics
{
    /// <summary>
    /// Entry backed by a method rather than a property. It keeps the MethodInfo, the
    /// parameter-level DebugMethodParamAttribute entries, and the argument array used when the
    /// method is called.
    /// </summary>
    public class ActionMenuItem : MenuItem
    {
        private MethodInfo methodInfo;
        private DebugMethodParamAttribute[] parameterAttributes;
        private Array[] parameterLabels;
        private Array[] parameterValues;
        private object[] parameters;
        private DebugMenuData.DataChangedDelegate dataChangedDelegate;

        /// <summary>
        /// Private helper that sets up the parameter defaults.
        /// </summary>
        private void DefaultParams()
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

        void Container_TouchTap(object sender, TouchEventArgs touchEvent)
        {
        }

        void Container_RemovedFromStage(object sender, EventArgs e)
        {
        }
    }
}
