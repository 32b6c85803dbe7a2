/*
 * Keeps the list of additional layer names given to its setter-only property. The list object
 * itself is held, not copied, so the caller's later changes to it remain visible in the field.
 */
using Ixtarex.Aspects;
using Ixtarex.Templates;
using System.Collections.Generic;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component(ComponentPath = "Game Definition/Template Layers Definition", Invisible = true)]
    [KeepInHeadlessMode]
    public class TemplateLayersComponent : Component, IFastAccess
    {
        private List<string> _additionalLayerNames;
        public List<string> AdditionalLayerNames
        {
            set
            {
                _additionalLayerNames = value;
            }
        }
    }
}
