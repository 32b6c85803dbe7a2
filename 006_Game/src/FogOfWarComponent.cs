using Ixtarex.Engine;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.Render;

namespace Game
{
    [Component("Graphics/FogOfWar", false)]
    [KeepInHeadlessMode(false)]
    internal partial class FogOfWarComponent : MeshComponent, IFastAccess
    {
        partial struct Item
        {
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
