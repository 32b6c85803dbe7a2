/*
 * Registered as Util/MaterialCreation; its only member is a pre-render hook with an empty body.
 */
using Ixtarex.Templates;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    [Component("Util/MaterialCreation")]
    class MaterialCreationGameComponent : Component
    {
        public override void OnBefore3DRender(RenderInfo renderInfo)
        {
        }
    }
}
