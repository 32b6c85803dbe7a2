using Ixtarex.Engine;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Game
{
    internal partial class FogOfWarComponent : MeshComponent, IFastAccess
    {
        /// <summary>
        /// True while a fog of war is active in the level (a fog component counted in
        /// FogOfWarSystem.ResourceCount by OnActivate/OnDeactivate).
        /// </summary>
        public static bool IsFogOfWarEnabled
        {
            get { return FogOfWarSystem.ResourceCount > 0; }
        }

        /// <summary>
        /// The faction whose vision this fog shows (its items are that faction's and its allies').
        /// </summary>
        public FactionType Faction { get; set; }

        partial struct Item
        {
            private Vector3 position;

            private float radius;

            /// <summary>
            /// A struct constructor must assign every field, so any field added to Item must also
            /// be set here.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Item(Vector3 p, float r)
            {
                this.position = p;
                this.radius = r;
            }
        }
    }
}
