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
			[MethodImpl(MethodImplOptions.NoInlining)]set { size = value; }
		}

        /// <summary>
        /// False by default, so the center is used as the base position only when this is set.
        /// </summary>
        bool useCenterAsBasePosition = false;

        public bool UseCenterAsBasePosition
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]set { useCenterAsBasePosition = value; }
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetNewSize()
		{
			previousSize = size;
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

		/// <summary>
		/// Size.X runs across dir (half on each side), Size.Y along it: from basePosition forward,
		/// or half on each side of it when it is the center.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Contains(Vector3 basePosition, Vector3 dir, Vector3 point, float hitBoxRadius)
		{
			Vector2 forward = dir.Sizzle.XZ.Normalized;
			Vector2 toPoint = point.Sizzle.XZ - basePosition.Sizzle.XZ;
			float across = Vector2.Dot(toPoint, new Vector2(forward.Y, -forward.X));
			float along = Vector2.Dot(toPoint, forward) + (useCenterAsBasePosition ? size.Y * 0.5f : 0f);
			return System.Math.Abs(across) <= size.X * 0.5f && along >= 0f && along <= size.Y;
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		void ComputeVectors(Vector3 dir, Vector3 basePosition)
		{
		}
    }
}
