/*
 * A slider constraint component, listed as Physics/Constraints/Slider. It has settable rotation
 * lock, lower and upper limits, and an axis rotation in local or world space, and it overrides
 * RecreateInternalConstraint from ConstraintComponent.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    [Component("Physics/Constraints/Slider")]
    public class SliderConstraintComponent : ConstraintComponent, IAxisConstraint, IFastAccess
    {
        bool lockRotation;
        float minLimit;
        float maxLimit;
        static Dictionary<FastTokenKey, int> __FastAccessMap;
        public bool LockRotation { set {} }
        public float MinLimit { set {} }
        public float MaxLimit { set {} }

        public Quaternion AxisRotation { set {} }

        /// <summary>
        /// The world-space rotation is hidden from property browsing and templates, so AxisRotation
        /// is the one edited directly.
        /// </summary>
        [TemplateIgnore(true)]
        [Browsable(false)]
        public Quaternion AxisRotationInWorldSpace { set {} }

        protected override void RecreateInternalConstraint()
        {
        }

        public SliderConstraintComponent()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
