using Ixtarex.Aspects;
using System.Collections.Generic;

namespace Game
{
	using Ixtarex.OnlinePlatform;
	using Ixtarex.Engine;
	using System.Security.Cryptography;

	using System.Runtime.CompilerServices;
	/// <summary>
	/// Internal, so only visible inside its own assembly. It takes fast-access values through an
	/// explicit IFastAccess implementation.
	/// </summary>
	internal class GameCrmManager : CrmManager, IFastAccess
	{
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// The standard CRM data of the session's player: the one its loaded player profile holds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override CrmStandardData GetStandardData(Session session)
		{
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			return profile != null && profile.Session == session ? profile.CrmStandardData : null;
		}

		/// <summary>
		/// A player's session has CRM; a game server's session has none.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override bool NeedsCrmForSession(Session session)
		{
			return session != null && !session.FedId.IsGameServer;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
