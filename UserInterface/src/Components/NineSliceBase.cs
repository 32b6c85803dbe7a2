using System.Runtime;

using Ixtarex.Engine.UI.Controls.Drawing;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI;
using Ixtarex.Engine;
using Ixtarex.Aspects;

namespace UserInterface.Components
{
    public class NineSliceBase : NineSlice, IFastAccess
    {
        /// <summary>
        /// Placed by the movie with no image and no size; ImagePath and the sizes are set after.
        /// </summary>
        public NineSliceBase() : base((string)null, 0, 0)
        {
        }

        /// <summary>
        /// Explicit IFastAccess implementation, callable only through the interface.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
