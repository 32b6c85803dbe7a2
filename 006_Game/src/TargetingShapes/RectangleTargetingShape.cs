using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Game.TargetingShapes
{
    partial class RectangleTargetingShape : BaseTargetingShape
    {
        /// <summary>
        /// Flags combine for points past a corner. Right | Top = 1 | 4 = 5, and Left | Bottom = 2 |
        /// 8 = 10. Inside is 0, meaning no flag is set.
        /// </summary>
        [System.Flags]
        protected enum Sector
        {
            Inside = 0,
            Right = 1,
            Left = 2,
            Top = 4,
            Bottom = 8,
        }

        Vector2 size = Vector2.Zero;
        /// <summary>
        /// Kept beside size, so a size change can be detected by comparing the two.
        /// </summary>
        Vector2 previousSize = Vector2.Zero;

        public Vector2 Size
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]set {    }
		}

        /// <summary>
        /// False by default, so the center is used as the base position only when this is set.
        /// </summary>
        bool useCenterAsBasePosition = false;

        public bool UseCenterAsBasePosition
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]set {    }
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetNewSize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsSizeChanged()
		{
			return size != previousSize;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override float GetMaxSize()
		{
			return System.Math.Max(size.X, size.Y);
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ComputeVectors(Vector3 dir, Vector3 basePosition)
		{
		}
    }
}
