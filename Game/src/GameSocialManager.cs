/*
 * Extends the engine's SocialManager for the game with two ways to send chat text, each with
 * optional CustomProperties. SendMessage is typed by a GameChatComponent subclass, and
 * BroadcastMessage is addressed by a fed id. The class also implements IFastAccess, keeping a
 * static map from FastTokenKey to int beside its SetFastValue entry point.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Collections;
namespace Game
{
	public class GameSocialManager : Ixtarex.Engine.SocialManager, Ixtarex.Aspects.IFastAccess
	{
		static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
		/// <summary>
		/// The type parameter selects the chat component and is constrained to GameChatComponent.
		/// customParams may be omitted and then defaults to null.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void SendMessage<T>(string message, Ixtarex.OnlinePlatform.CustomProperties customParams = null) where T: Game.GameChatComponent
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] public void BroadcastMessage(string fedId, string message, Ixtarex.OnlinePlatform.CustomProperties customParams = null)
		{
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
