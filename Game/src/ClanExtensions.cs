namespace Game
{
	using Ixtarex.OnlinePlatform;
	using Ixtarex.Engine;

	using System;
	using System.Linq;
	using System.Threading.Tasks;
	using System.Threading;

	using Game.Util;

	using System.Runtime.CompilerServices;

	/// <summary>
	/// Extension helpers over ClanMember, Clan and PlayerProfileComponent.
	/// </summary>
	public static class ClanExtensions
	{
		// Return time at which member is willing to play, or last connection date
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static DateTime GetTimeConnected(this ClanMember member)
		{
			return DateTime.MinValue;
		}

		/// <summary>
		/// sorts the members
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static IOrderedEnumerable<ClanMember> GetSortedMembers(this Clan clan, MemberSortOption orderby)
		{
			return null;
		}

		/// <summary>
		/// refreshes clan
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Task<GameClanComponent> RefreshClanAsync(this PlayerProfileComponent profile, CancellationToken ct = default(CancellationToken))
		{
			return default(Task<GameClanComponent>);
		}

		/// <summary>
		/// refreshes clan
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static Task<GameClanComponent> RefreshClanAsync(PlayerProfileComponent profile, SerializedDataSource ds, CancellationToken ct = default(CancellationToken))
		{
			return default(Task<GameClanComponent>);
		}
	}

}
