namespace Game
{
	using System;
	using System.Collections.Generic;
	using Newtonsoft.Json;
	using System.Runtime.CompilerServices;

	public class BattleLog
	{
		public bool IsDef;

		public List<bool> Rounds; // true for attacker victory, false otherwise

		public string AttFedId;
		public string DefFedId;

		public string AttName;

		/// <summary>
		/// The clan names and tags are not stored per log and stay null after a load until filled
		/// in.
		/// </summary>
		[JsonIgnore]
		public string AttClan;
		[JsonIgnore]
		public string AttClanTag;
		public string AttAvtr;

		public string DefName;

		[JsonIgnore]
		public string DefClan;
		[JsonIgnore]
		public string DefClanTag;
		public string DefAvtr;

		public List<int> AttHurt1; // each entry contains the damage done to the defender's characters (same index as the char's)
		/// <summary>
		/// Same layout as AttHurt1, for the second round.
		/// </summary>
		public List<int> AttHurt2;

		// attacker's team composition
		public List<LoadoutDataSimplified> AttAtt1;
		public int AttTrt1;
		public List<LoadoutDataSimplified> AttAtt2;
		public int AttTrt2;

		// defender's team composition
		public List<LoadoutDataSimplified> DefDef1;
		public int DefTrt1;
		public List<LoadoutDataSimplified> DefDef2;
		public int DefTrt2;

		public DateTime Date;

		public DateTime DelayDate;

		[JsonIgnore]
		public DateTime MatchupEndDate;

		/// <summary>
		/// Runtime-only fields, never written to JSON.
		/// </summary>
		[JsonIgnore]
		public int AttackNumber; // number of time the guild has been attacked

		[JsonIgnore]
		public List<PlayerProfileComponent.GuildwarBattleResult> AttackResults;//Match History source. Large objects returned by the import program

		/// <summary>
		/// Newtonsoft.Json would otherwise write public get-only properties. JsonIgnore keeps these
		/// derived values out of stored logs.
		/// </summary>
		[JsonIgnore]
		public int RoundsWon { [MethodImpl(MethodImplOptions.NoInlining)]get { return 0; } }

		[JsonIgnore]
		public bool IsWin { [MethodImpl(MethodImplOptions.NoInlining)]get { return false; } }

		[JsonIgnore]
		public bool IsTie { [MethodImpl(MethodImplOptions.NoInlining)]get { return false; } }

		[JsonIgnore]
		public bool IsLose { [MethodImpl(MethodImplOptions.NoInlining)]get { return false; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public BattleLog()
		{
		}
	}
}
