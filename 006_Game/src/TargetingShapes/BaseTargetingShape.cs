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
    }
}
