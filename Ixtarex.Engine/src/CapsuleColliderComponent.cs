/*
 * Capsule collider that keeps start, end and radius in fields and pushes them to the native
 * collider on every change. Each Shape setter updates its field and rebuilds the native capsule
 * from all three current values. SetShapeFromMeshes fits a capsule to the object's mesh
 * components, using the stored roundness and containment, and applies the fit through those same
 * setters.
 */
namespace Ixtarex.Engine
{
	using Ixtarex.Aspects;
	using static Ixtarex.Engine.Math;
	using Ixtarex.OnlinePlatform;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using System.ComponentModel;
	using System.IO.Compression;
	using System.Linq;
	using System.Runtime.CompilerServices;

	[Component("Physics/Colliders/Capsule", false)]
	public class CapsuleColliderComponent : AutomaticColliderComponent
	{
		[Category("Shape")]
		public Vector3 Start { get => start; [MethodImpl(MethodImplOptions.NoInlining)] set => CreateCapsuleShape_private(start = value, end, radius); }
		[Category("Shape")]
		public Vector3 End { get => end; [MethodImpl(MethodImplOptions.NoInlining)] set => CreateCapsuleShape_private(start, end = value, radius); }
		[Category("Shape")]
		public float Radius { get => radius; [MethodImpl(MethodImplOptions.NoInlining)] set => CreateCapsuleShape_private(start, end, radius = value); }

		/// <summary>
		/// containment and roundness are written only through SetFastValue, which finds fields by
		/// name, so renaming either makes its setter do nothing.
		/// </summary>
		float radius, containment, roundness;
		Vector3 start, end;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CapsuleColliderComponent()
			: base()
		{
			// The setters already call the native build here; the fields they set are what
			// OnCreate sends again through RecreateInternalShape.
			Start = new Vector3(0, -0.5f, 0);
			End = new Vector3(0, 0.5f, 0);
			Radius = 0.5f;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public CapsuleColliderComponent(Vector3 start, Vector3 end, float radius)
			: base()
		{
			Start = start;
			End = end;
			Radius = radius;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void RecreateInternalShape() => CreateCapsuleShape_private(start, end, radius);

		[Category("Shape Generation")]
		public float Containment { [MethodImpl(MethodImplOptions.NoInlining)] set => SetFastValue(nameof(Containment), value); }
		[Category("Shape Generation")]
		public float Roundness { [MethodImpl(MethodImplOptions.NoInlining)] set => SetFastValue(nameof(Roundness), value); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void SetShapeFromMeshes()
		{
			GetOwnedMeshes().Select(m => m.Self).ToArray((arr, len) =>
			{
				// On false the fitted values are ignored and the current shape stays; each of the
				// three assignments below rebuilds the native capsule.
				if (!GetCapsuleShapeFromMeshes_private(Self, arr, len, roundness, containment, out Vector3 start, out Vector3 end, out float radius))
					return;
				Start = start;
				End = end;
				Radius = radius;
			});
		}
	}
}
