/*
 * Builds the collider's shape from the native meshes of its object's mesh components each time
 * RecreateInternalShape runs. The object counts as static when no rigid body with mass owns it. A
 * static object in high-accuracy mode gets a static compound shape followed by a MOPP build; any
 * other object gets a convex shape, with a compressed mesh shape as the fallback.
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

	[Component("Physics/Colliders/Mesh", false)]
	public class MeshColliderComponent : AutomaticColliderComponent
	{
		byte[] serializationData;
		[Category("Shape")]
		public string SerializationData { [MethodImpl(MethodImplOptions.NoInlining)] set => SetFastValue(nameof(SerializationData), value); }

		public override bool IsInternalShapeValid
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get => base.IsInternalShapeValid || serializationData != null;
		}

		/// <summary>
		/// Static when no rigid body owns it, none is found, or its mass is 0; a rigid body of mass
		/// 5 makes it dynamic.
		/// </summary>
		bool isStatic { [MethodImpl(MethodImplOptions.NoInlining)] get => !IsOwnedByRigidBody || RigidBody == null || RigidBody.Mass == 0; }

		RigidBodyComponent RigidBody { [MethodImpl(MethodImplOptions.NoInlining)] get => GameObject.Components.OfType<RigidBodyComponent>().FirstOrDefault(); }

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal override void RecreateInternalShape()
		{
			var meshes = GetOwnedMeshes().Select(m => m.Self).ToArray();

			// With no meshes nothing is built, and the native collider keeps its previous shape.
			if (meshes == null || meshes.Length == 0)
				return;

			if (isStatic && PhysicsWindow.Accuracy == PhysicsWindow.Mode.HighAccuracy)
			{
				// The MOPP is built only after the compound shape was made successfully.
				if (CreateStaticCompoundMeshShape_private(Self, meshes, meshes.Length))
					BuildMOPP_private();
			}
			else if (!CreateConvexMeshShape_private(Self, meshes, meshes.Length))
			{
				CreateCompressedMeshShape_private(Self, meshes, meshes.Length);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void SetShapeFromMeshes()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public MeshColliderComponent()
			: base()
		{
		}
	}
}
