/*
 * A ScrollBar used as the slider of SliderMenuItem, which maps its Change value onto the item's
 * range. The constructor finds the slot and handle sprites among the slider's timeline members by
 * name and gives them to the scroll bar. The four text fields are public and are not filled here.
 */
using System.Collections.Generic;

using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;


using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public class MySlider : ScrollBar, IFastAccess
    {
        public Textfield tf_label;

        public Textfield tf_currentValue;
        public Textfield tf_minValue;
        public Textfield tf_maxValue;

        public Sprite mc_handle
        {
            get;
        }

        public Sprite mc_slot
        {
            get;
        }

        public MySlider()
        {
            // The slot and the handle the bar moves are the slider's own timeline members.
            mc_slot = GetAS3Member<Sprite>("mc_slot");
            mc_handle = GetAS3Member<Sprite>("mc_handle");
            // The base ScrollBar's slot and handle are set to the same sprites that the read-only
            // properties expose.
            slot = mc_slot;
            handle = mc_handle;
        }

        #region IFastAccess implementation
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
        #endregion IFastAccess implementation
    }
}
