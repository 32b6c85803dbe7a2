/*
 * Holds a wind force for ragdolls. It can be set from outside within an editor range of -5 to 5
 * and is stored in a private field.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
    [Ixtarex.Engine.ComponentAttribute( "Environment/Ragdoll Wind", false)]
    internal class RagdollWindComponent : Component
    {
        private float windForce;

        private float WindRangeMin
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return -5; }
        }

        private float WindRangeMax
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            get { return 5; }
        }

        /// <summary>
        /// The attribute refers to the two range getters by name, so renaming them means changing
        /// these strings too. The setter itself does not clamp the value.
        /// </summary>
        [RangeAttribute( "WindRangeMin", "WindRangeMax" )]
        public float WindForce
        {
            [MethodImpl( MethodImplOptions.NoInlining )]
            set
            {
                windForce = value;
            }
        }
    }
}
