using System;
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
		/// <summary>
		/// Events
		/// </summary>
		public event EventHandler<GameSocialComponent.FriendInteractionEventArgs> FriendInteraction;

		/// <summary>
		/// Preparation 
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ShowDummyRoom()
		{
		}
	}
}
