using Ixtarex.Engine;
using static Ixtarex.Engine.Math;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
	#region HingeConstraintComponent

	/// <summary>
	/// Hinge constraint. Limits the body to rotation around a single axis.
	/// </summary>
	[Component("Physics/Constraints/Hinge", false)]
	public class HingeConstraintComponent : ConstraintComponent, IAxisConstraint, IFastAccess
	{
		/// <summary>
		/// Backing fields for Limited, MinLimit and MaxLimit. The two limits apply only while
		/// Limited is set.
		/// </summary>
		private bool limited;
		private float minLimit;
		private float maxLimit;

		/// <summary>
		/// Whether the hinge is limited or not.
		/// </summary>
		public bool Limited
		{
			set
			{
			}
		}

		/// <summary>
		/// If limited, what is the minimum angle?
		/// </summary>
		[VisibleIf("Limited")]
		public float MinLimit
		{
			set
			{
			}
		}

		/// <summary>
		/// If limited, what is the maximum angle?
		/// </summary>
		[VisibleIf("Limited")]
		public float MaxLimit
		{
			set
			{
			}
		}

		public Quaternion AxisRotation
		{
			set
			{

			}
		}

		/// <summary>
		/// Browsable(false) hides this world-space form from the property grid, so AxisRotation is
		/// the editable value.
		/// </summary>
		[TemplateIgnore(true)]
		[Browsable(false)]
		public Quaternion AxisRotationInWorldSpace
		{
			set
			{
			}
		}

		/// <summary>
		/// Overrides the base hook that rebuilds the native constraint. The base version does
		/// nothing.
		/// </summary>
		protected override void RecreateInternalConstraint()
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}

	#endregion

}
