using Ixtarex.Engine;
using System.Runtime.CompilerServices;

namespace Game.TargetingShapes
{
    /// <summary>
    /// Adds an inner radius to the cone and keeps a previous copy of it, like the other size
    /// fields.
    /// </summary>
    class RingArcTargetingShape : ConeTargetingShape
    {
        float innerRadius = 0.0f;
        float previousInnerRadius = 0.0f;
        
        public float InnerRadius
		{ 
			[MethodImpl(MethodImplOptions.NoInlining)]
			set{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SetNewSize()
		{
		}
    }
}
