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
	#region RagdollConstraintComponent

	/// <summary>
	/// Ragdoll joint. Limits rotation within a range.
	/// </summary>
	[Component("Physics/Constraints/Ragdoll", false)]
	public class RagdollConstraintComponent : ConstraintComponent, IAxisConstraint, IFastAccess
	{
		/// <summary>
		/// Axis in parent's space.
		/// </summary>
		public Quaternion AxisRotationInParentSpace
		{
			set
			{
			}
		}

		/// <summary>
		/// Axis in world space.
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
		/// Browsable(false) hides this form from the property grid. Of the axis setters, only
		/// AxisRotationInParentSpace and ReferenceAxisRotation are shown for editing.
		/// </summary>
		[TemplateIgnore(true)]
		[Browsable(false)]
		public Quaternion AxisRotation
		{
			set
			{
			}
		}

		/// <summary>
		/// Twist axis in the parent's space.
		/// </summary>
		public Quaternion ReferenceAxisRotation
		{
			set
			{
			}
		}

		/// <summary>
		/// Cone angle.
		/// </summary>
		public Angle ConeAngle
		{
			set
			{
			}
		}

		/// <summary>
		/// Twist minimum.
		/// </summary>
		public Angle TwistMin
		{
			set
			{
			}
		}

		/// <summary>
		/// Twist maximum.
		/// </summary>
		public Angle TwistMax
		{
			set
			{
			}
		}

		/// <summary>
		/// Plane minimum.
		/// </summary>
		public Angle PlaneMin
		{
			set
			{
			}
		}

		/// <summary>
		/// Plane maximum.
		/// </summary>
		public Angle PlaneMax
		{
			set
			{
			}
		}

		/// <summary>
		/// Overrides the base hook that rebuilds the native constraint. The base ragdoll call takes
		/// its cone, twist and plane values through a single data pointer rather than separate
		/// arguments.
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
