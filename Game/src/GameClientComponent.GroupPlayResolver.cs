/*
 * Adds SetInviteRoomInfo, a private parameterless method of the shared client component, marked
 * NoInlining so the JIT never inlines it.
 */
using Ixtarex.DeltaDNA;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Sequences;

namespace Game
{
    public partial class GameClientComponent
    {

		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetInviteRoomInfo()
		{
		}
	}
}
