/*
 * Two stateless marker components. TagIgnoreStaticMeshCollider derives from TagStaticMeshCollider,
 * so any type check for TagStaticMeshCollider also matches the ignore tag.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using Newtonsoft.Json;
using static Ixtarex.Engine.Math;
using Ixtarex.Aspects;

namespace Ixtarex.Engine
{
	#region TagColliderComponent

	/// <summary>
	/// Tag for Ixtarex.Engine.StaticMeshColliderComponent.
	/// </summary>
	[Component("Physics/Colliders/Tag Static Mesh", false)]
	public class TagStaticMeshCollider : TagComponent, IFastAccess
	{
		/// <summary>
		/// Explicit IFastAccess implementation, reached only through the interface.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	#endregion

	#region TagIgnoreColliderComponent

	/// <summary>
	/// Tag for entities to be ignored by Raycast.RaycastWithStaticMeshAndExtraData.
	/// </summary>
	[Component("Physics/Colliders/Tag Ignore Static Mesh", false)]
	public class TagIgnoreStaticMeshCollider : TagStaticMeshCollider, IFastAccess
	{
		/// <summary>
		/// Re-implements IFastAccess, so interface calls on an ignore tag reach this method rather
		/// than the base class's.
		/// </summary>
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
	#endregion

}
