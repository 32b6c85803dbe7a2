using System.ComponentModel;
using Ixtarex.Engine;
using static Ixtarex.Engine.Math;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	#region SphereColliderComponent

	/// <summary>
	/// A sphere collider. The shape will be a sphere that can be used to detect collisions.
	/// The sphere will directly represent the collision shape, so no rigid body is required.
	/// </summary>
	[Component("Physics/Colliders/Sphere", false)]
	public class SphereColliderComponent : AutomaticColliderComponent, IFastAccess
	{
		/// <summary>
		/// Backing fields for Radius, EnableInsideHits and Containment.
		/// </summary>
		private float radius;
		private bool enableInsideHits;
		private float containment;

		/// <summary>
		/// The center of the sphere in local space.
		/// </summary>
		[Category("Shape")]
		public Vector3 Center
		{
			set
			{
				center = value;
				RecreateInternalShape();
			}
		}
		/// <summary>
		/// The radius of the sphere.
		/// </summary>
		[Category("Shape")]
		public float Radius
		{
			set
			{
				radius = value;
				RecreateInternalShape();
			}
		}
		/// <summary>
		/// Whether this collider should report inside hits or not.
		/// </summary>
		public bool EnableInsideHits
		{
			set
			{
				enableInsideHits = value;
				RecreateInternalShape();
			}
		}
		private Vector3 center;
		/// <summary>
		/// Constructs a new collider. The collider will have a default shape.
		/// </summary>
		public SphereColliderComponent()
		{
			radius = 0.5f;
		}
		/// <summary>
		/// Constructs a new collider.
		/// </summary>
		/// <param name="center">Center of the sphere in local space.</param>
		/// <param name="radius">Radius of the sphere.</param>
		public SphereColliderComponent(Vector3 center, float radius)
			: this()
		{
			this.center = center;
			this.radius = radius;
		}
		/// <summary>
		/// Recreates the internal shape based on attached meshes and default values.
		/// </summary>
		internal override void RecreateInternalShape()
		{
			CreateSphereShape_private(center, radius, enableInsideHits ? ShapeCollisionFlags.EnableInsideHits : ShapeCollisionFlags.None);
		}
		/// <summary>
		/// Containment for automatic shape generation.
		/// </summary>
		[Category("Shape Generation")]
		public float Containment
		{
			set
			{
				containment = value;
			}
		}

		/// <summary>
		/// Override of the AutomaticColliderComponent step that derives the shape from attached
		/// meshes. Containment is the tuning value for that generation.
		/// </summary>
		protected override void SetShapeFromMeshes()
		{
		}

		/// <summary>
		/// Explicit interface implementation, so it is reachable only through an IFastAccess
		/// reference and not as a public member.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	#endregion

}
