/*
 * A spring constraint component, listed as Physics/Constraints/Spring. Its only declared property
 * is the parent pivot as a Vector3, and it overrides RecreateInternalConstraint from
 * ConstraintComponent.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    [Component("Physics/Constraints/Spring")]
    public class SpringConstraintComponent : ConstraintComponent, IFastAccess
    {
        static Dictionary<FastTokenKey, int> __FastAccessMap;

        public Vector3 ParentPivot { set {} }

        protected override void RecreateInternalConstraint()
        {
        }

        public SpringConstraintComponent()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
