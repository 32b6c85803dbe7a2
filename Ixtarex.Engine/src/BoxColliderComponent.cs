/*
 * Declares a box-shaped collider component, listed by its Component attribute under
 * "Physics/Colliders/Box" and built on the automatic collider base. Its shape is given by a center
 * and a size, which are both write-only here and appear under the "Shape" category; a constructor
 * also takes both. It joins the IFastAccess scheme through a static token map and an explicit
 * SetFastValue.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;

namespace Ixtarex.Engine {
    [Component("Physics/Colliders/Box", false)]
	public class BoxColliderComponent : AutomaticColliderComponent, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// The map is static, so every box collider shares one map. It is also separate from the
		/// maps of the other classes, because a static field belongs to the class that declares it.
		/// </summary>
		static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        [System.ComponentModel.Category("Shape")]
        public Vector3 Center
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        [System.ComponentModel.Category("Shape")]
        public Vector3 Size
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// With NoInlining, each of these methods stays a real call and is never inlined by the
        /// JIT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BoxColliderComponent()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public BoxColliderComponent(Vector3 center, Vector3 size)
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		internal override void RecreateInternalShape()
		{
		}
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		protected override void SetShapeFromMeshes()
		{
		}

        /// <summary>
        /// The class lists IFastAccess itself, so an interface call on a box collider reaches this
        /// method rather than any base implementation.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]        
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
    }

}
