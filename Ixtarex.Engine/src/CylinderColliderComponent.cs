/*
 * A cylinder collider that keeps an axis (start, end) and a radius in fields and builds the native
 * cylinder from all three. Each shape setter stores one value and rebuilds the shape at once,
 * while RecreateInternalShape rebuilds it from the stored fields. SetShapeFromMeshes fits a
 * cylinder to the object's meshes using containment and applies the result through the setters.
 */
namespace Ixtarex.Engine
{
	using Ixtarex.Aspects;
	using static Ixtarex.Engine.Math;
	using Ixtarex.OnlinePlatform;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using System.ComponentModel;
	using System.Linq;
	using System.Runtime.CompilerServices;

	[Component("Physics/Colliders/Cylinder", false)]
	public class CylinderColliderComponent : AutomaticColliderComponent
	{
		[Category("Shape Generation")]
		public Vector3 Start { [MethodImpl(MethodImplOptions.NoInlining)] set => CreateCylinderShape_private(start = value, end, radius); }

		[Category("Shape")]
		public Vector3 End { [MethodImpl(MethodImplOptions.NoInlining)] set => CreateCylinderShape_private(start, end = value, radius); }

		[Category("Shape")]
		public float Radius { [MethodImpl(MethodImplOptions.NoInlining)] set => CreateCylinderShape_private(start, end, radius = value); }

		/// <summary>
		/// Only the Containment setter writes containment, through SetFastValue, which looks the
		/// field up by name. A renamed field would silently stop receiving the value.
		/// </summary>
		float radius, containment;
		Vector3 start, end;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CylinderColliderComponent()
			: base()
		{
			// Each assignment rebuilds the shape. The last one gives an axis from y = -0.5 to y =
			// 0.5 with radius 0.5.
			Start = new Vector3(0, -0.5f, 0);
			End = new Vector3(0, 0.5f, 0);
			Radius = 0.5f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CylinderColliderComponent(Vector3 start, Vector3 end, float radius)
			: base()
		{
			Start = start;
			End = end;
			Radius = radius;
		}

		/// <summary>
		/// The base OnCreate and Refresh call this after the native collider exists, so it reuses
		/// the stored settings.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void RecreateInternalShape() => CreateCylinderShape_private(start, end, radius);

		[Category("Shape Generation")]
		public float Containment { [MethodImpl(MethodImplOptions.NoInlining)] set => SetFastValue(nameof(Containment), value); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void SetShapeFromMeshes()
		{
			GetOwnedMeshes().Select(m => m.Self).ToArray((arr, len) =>
			{
				// When fitting fails, the fields and the current shape are left unchanged. On
				// success, each setter below rebuilds the shape once more.
				if (!GetCylinderShapeFromMeshes_private(Self, arr, len, containment, out Vector3 start, out Vector3 end, out float radius))
					return;
				Start = start;
				End = end;
				Radius = radius;
			});
		}
	}
}
