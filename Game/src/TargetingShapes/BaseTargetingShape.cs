using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Game.TargetingShapes
{
    abstract class BaseTargetingShape
    {
        /// <summary>
        /// Nullable, so "not yet computed" is kept distinct from any real box.
        /// </summary>
        protected AxisBox2? computedAABB = null;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract bool IsSizeChanged();

		/// <summary>
		/// Each subclass keeps a previous copy of every size field beside the current one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract void SetNewSize();

		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract float GetMaxSize();

		/// <summary>
		/// Whether a target standing at point, with a hit box of that radius, is in the shape laid
		/// on the ground at basePosition and facing dir (on the X/Z plane; heights are ignored).
		/// The shapes with an area take the target's center; the line, which has no width, takes
		/// the targets whose hit box it crosses.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public abstract bool Contains(Vector3 basePosition, Vector3 dir, Vector3 point, float hitBoxRadius);
    }
}
