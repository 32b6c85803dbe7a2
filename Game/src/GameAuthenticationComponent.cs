/*
 * Declares a game-specific authentication component for multiplayer, built on the engine's
 * AuthenticationComponent and registered in the component catalogue, with fast-access value writes
 * through IFastAccess.
 */
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;
using Newtonsoft.Json.Linq;

namespace Game
{
	[Ixtarex.Engine.Component("Game Specific/Multiplayer/Game Authentication", false)]
	internal class GameAuthenticationComponent : AuthenticationComponent, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Static, so one value is shared by every instance and can be set before any component
		/// exists.
		/// </summary>
		public static string ServerInfosPath;

		protected override void OnCreate()
		{
		}

		private void ReadSuper()
		{
		}

		public GameAuthenticationComponent() : base()
		{
		}

		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
