/*
 * Groups debug and test entry points for online info, coop replay and session checks, plus one
 * cancellation token source field. Each static method carries a Debug attribute with the category
 * Online or Multiplayer, while the two instance methods carry none. Every method here is marked
 * NoInlining.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;

using System.Threading;
using Ixtarex.Sequences;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;
namespace Game
{
    partial class GameClientComponent
	{
		CancellationTokenSource StartMultiplayerMatchTokenSource;

		[Debug("Online"), MethodImpl(MethodImplOptions.NoInlining)]
		public static void DisplayOnlineInfos()
		{
		}

		[Debug("Multiplayer")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DebugReplayCOOP()
		{
		}

		#region Session_replay
		[Debug("Online"), MethodImpl(MethodImplOptions.NoInlining)]
		public static void TestHolosSession()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DebugGetHolosSessions()
		{
		}

		[Debug("Online"), MethodImpl(MethodImplOptions.NoInlining)]
		public static void TestHolosSessionAlerts()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DebugGetHolosSessionsAlerts()
		{

		}
		#endregion
	}
}
