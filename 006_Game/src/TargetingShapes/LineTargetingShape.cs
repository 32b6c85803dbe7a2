using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Game.TargetingShapes
{
    partial class LineTargetingShape : BaseTargetingShape
    {
        float length = 0.0f;
        /// <summary>
        /// Kept beside length, so a size change can be detected by comparing the two.
        /// </summary>
        float previousLength = 0.0f;

        public float Length
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				length = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetNewSize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool IsSizeChanged()
		{
			return length != previousLength;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override float GetMaxSize()
		{
			return length;
		}
	}
}
