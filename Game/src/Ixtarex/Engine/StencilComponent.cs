/*
 * Abstract base for stencil components. It holds a material list and a mask that starts at 0,
 * offered as a choice among the entries of the string-to-uint masks dictionary. UpdateParameters
 * takes a compare function, test and write masks, a value and a stencil operation, and subclasses
 * override UpdateDisplay, exposed as the "Update" verb.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    abstract class StencilComponent : Component
    {
        public List<MaterialComponent> Materials { set { } }


        protected Dictionary<string, uint> masks { get; }
        [ChoiceAttribute("masks")]
        public uint Mask { set { } }
        protected uint mask = 0;

        List<MaterialComponent> materials;

        public void UpdateParameters(CompareFunction testFunc, uint testMask, uint writeMask, uint value, StencilOperation stencilOp) { }
        [VerbAttribute("Update")]
        public virtual void UpdateDisplay() { }

        public override void OnStart() { }
    }
}
