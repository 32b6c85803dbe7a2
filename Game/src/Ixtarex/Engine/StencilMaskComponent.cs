/*
 * Stencil subclass that adds a ShowMask switch backed by a private flag and overrides
 * UpdateDisplay.
 */
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    class StencilMaskComponent : StencilComponent
    {
        public bool ShowMask { set {} }
        bool showMask;
        public override void UpdateDisplay() {}
    }
}
