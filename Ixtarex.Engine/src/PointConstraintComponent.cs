using Ixtarex.Engine;
using static Ixtarex.Engine.Math;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	#region PointConstraintComponent

	/// <summary>
	/// Point constraint. Limits two bodies such that their pivots are at the same location in world space.
	/// </summary>
	[Scriptable]
	[Component("Physics/Constraints/Point", false)]
	public class PointConstraintComponent : ConstraintComponent, IFastAccess
	{
		private bool lockRotation;

		/// <summary>
		/// Lock bodies rotation.
		/// </summary>
		public bool LockRotation
		{
			set
			{
			}
		}

		/// <summary>
		/// Overrides the base hook that rebuilds the native constraint. The base version does
		/// nothing, so this class decides what gets created.
		/// </summary>
		protected override void RecreateInternalConstraint()
		{
		}

		/// <summary>
		/// Explicit IFastAccess implementation, callable only through an IFastAccess reference.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}

	#endregion

}
