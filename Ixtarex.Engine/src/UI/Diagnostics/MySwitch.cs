/*
 * A Switch subclass whose constructor only calls the base one, so its switching behavior is that
 * of the base Switch.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;

using Ixtarex.Aspects;

namespace Ixtarex.Engine.UI.Diagnostics
{
    public class MySwitch : Switch, IFastAccess
    {
        public MySwitch()
            : base()
        {
        }

        public void DrawCheckGraphic()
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
