/*
 * Nested value type of the client component, built from a room user and a world; NoInlining keeps
 * its constructor out of callers.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Game
{
    public partial class GameClientComponent : ClientComponent
    {
        public struct UIPlayerInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            public UIPlayerInfo(RoomUser _roomUser, Ixtarex.Engine.World world)
            {
            }

        }

    }
}
