/*
 * Stencil subclass that only overrides UpdateDisplay and adds no state of its own.
 */
namespace Ixtarex.Engine
{
    class StencilMaskedComponent : StencilComponent
    {
        public override void UpdateDisplay() {}
    }
}
