using Ixtarex.Logs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.Linq;
using Ixtarex.Aspects;
using static Ixtarex.Engine.Math;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	#region StaticMeshColliderComponent

	/// <summary>
	/// Static mesh collider. Can only be static. The shape will be extracted from attached MeshComponents.
	/// </summary>
	[Component("Physics/Colliders/Static Mesh", true)]
	public class StaticMeshColliderComponent : ColliderComponent, IBakeable, IFastAccess
	{
		/// <summary>
		/// Created with the component, so the field is never null even before Bake has run.
		/// </summary>
		private BakedData bakedData = new BakedData();

		private const int Version = 7;

		/// <summary>
		/// Constructs a new component with a single triangle shape.
		/// </summary>
		public StaticMeshColliderComponent()
		{

		}

		/// <summary>
		/// Recreates the internal shape based on attached MeshComponents.
		/// </summary>
		internal override void RecreateInternalShape()
		{
		}

		private void CreateMOPPMeshShape()
		{
		}

		private void LoadMOPPMeshShape()
		{
		}

		private void CreateStaticCompoundMeshShape()
		{
		}

		private int Hash
		{
			get
			{
				return 0;
			}
		}

		private bool useBaseFileName;
		/// <summary>
		/// Write-only property. The stored flag can be read only inside this class.
		/// </summary>
		public bool UseBaseFileName
		{
			set
			{
				useBaseFileName = value;
			}
		}

		/// <summary>
		/// Virtual so derived colliders can supply their own dirty test for baking.
		/// </summary>
		public virtual bool IsDirty
		{
			get
			{
				return false;
			}
		}

		[Verb]
		public virtual void Bake()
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
