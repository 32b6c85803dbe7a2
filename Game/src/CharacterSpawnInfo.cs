/*
 * Holds what is needed to spawn one hero character: its identity and progression, gear, skill-ups
 * per HUD slot, leader, outfit, owning player and the stat modifiers it starts with. The identity
 * values have private setters, so within this class they are written only by the internal
 * constructor. The spawn-record properties stay publicly settable so they can be filled in after
 * construction. A non-null clan bonus is stored both in ClanBonus and in AttributeModifiers, so
 * code that walks AttributeModifiers applies it without a separate step.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
	[FastAccess]
	public class CharacterSpawnInfo : IFastAccess
	{

		string heroID;

		/// <summary>
		/// Stored exactly as the constructor's star argument, with no offset applied, so the caller
		/// must pass the zero-based value.
		/// </summary>
		int zeroBasedStar;

		int zeroBasedLevel;

		/// <summary>
		/// The constructor keeps the caller's list reference rather than a copy, so later changes
		/// to that list show through Gear.
		/// </summary>
		List<GearInstance> gear;

		ClanBonus clanBonus;

		ArenaWinningStreakStatModifier arenaWinningStreak;

		ArenaSeasonBonusStatModifier arenaSeasonBonus;

		/// <summary>
		/// Keyed by the skill's HUD position. The counts are stored as given and not checked here.
		/// </summary>
		Dictionary<SkillComponent.SkillHudPositionId, int> skillups;

		string leaderHeroID;

		/// <summary>
		/// Kept as one int and passed through unchanged; nothing in this class reads or splits it.
		/// </summary>
		int skillLockValues;

		/// <summary>
		/// Copied from the constructor; nothing here checks that it differs from other instances.
		/// </summary>
		int uniqueID;

		bool isOnline;

		OutfitDef outfit;

		public string HeroID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return heroID; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { heroID = value; }
		}

		public int ZeroBasedStar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return zeroBasedStar; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { zeroBasedStar = value; }
		}

		public int ZeroBasedLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return zeroBasedLevel; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { zeroBasedLevel = value; }
		}

		public List<GearInstance> Gear
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return gear; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { gear = value; }
		}

		public ClanBonus ClanBonus
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return clanBonus; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { clanBonus = value; }
		}

		internal ArenaWinningStreakStatModifier ArenaWinningStreak
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return arenaWinningStreak; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { arenaWinningStreak = value; }
		}

		internal ArenaSeasonBonusStatModifier ArenaSeasonBonus
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return arenaSeasonBonus; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { arenaSeasonBonus = value; }
		}

		public Dictionary<SkillComponent.SkillHudPositionId, int> Skillups
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return skillups; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { skillups = value; }
		}

		public string LeaderHeroID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return leaderHeroID; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { leaderHeroID = value; }
		}

		public int SkillLockValues
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return skillLockValues; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { skillLockValues = value; }
		}
		public int UniqueID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return uniqueID; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { uniqueID = value; }
		}

		/// <summary>
		/// An auto-property with no explicit field, unlike its neighbours, but it is also set only
		/// in the constructor.
		/// </summary>
		public Credential PlayerFedId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set;
		}

		public bool IsOnline
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isOnline; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { isOnline = value; }
		}

		public OutfitDef Outfit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return outfit; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set { outfit = value; }
		}

		#region Spawn record

		/// <summary>
		/// Where and how the character is (re)spawned: the faction it joins by name, its character
		/// type, its template (CharacterScene), place and rotation, the spawn data of a guild-war
		/// enemy, its remaining lives and the time left before a revive; set by the spawners and
		/// the faction.
		/// </summary>
		public string Faction { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public CharacterType Type { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		/// <summary>
		/// The AI type the spawned entity ran before a player took it over (None for none); its AI
		/// controller keeps it as the type to restore on its next automatic-mode activation.
		/// </summary>
		internal AIType PreviousEntityAIType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public string CharacterScene { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public Vector3 SpawnPosition { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		/// <summary>
		/// Defaults to the identity rotation, so a character whose rotation is never set spawns
		/// with no rotation applied.
		/// </summary>
		public Quaternion SpawnRotation { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; } = Quaternion.Identity;

		public Dictionary<string, Dictionary<string, object>> SpawnData { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		/// <summary>
		/// Created empty before any constructor body runs, so the constructor can Add the clan
		/// bonus without a null check, and code reading it never sees null unless it is set to null
		/// later.
		/// </summary>
		public List<IStatModifier> AttributeModifiers { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; } = new List<IStatModifier>();

		/// <summary>
		/// Starts at 0 on both constructors until a spawner sets it.
		/// </summary>
		public int LivesRemaining { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		public Time ReviveTimer { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		/// <summary>
		/// The character spawned from this info, and whether it has died since.
		/// </summary>
		public CharacterComponent Character { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		/// <summary>
		/// False on construction.
		/// </summary>
		public bool HasDied { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		/// <summary>
		/// The object the character is spawned from: the party's leader a member forms up behind.
		/// </summary>
		public GameObject Parent { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

		#endregion

		/// <summary>
		/// Leaves every identity value at its default (null references, zeros, false). Only
		/// AttributeModifiers and SpawnRotation get their initial values.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CharacterSpawnInfo()
		{
		}

		/// <summary>
		/// Four of the parameters are ints (star, level, skillLockValues, uniqueID), and their
		/// order differs from the field order, so swapping arguments at a call site compiles
		/// without error.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal CharacterSpawnInfo(string heroID, int star, int level, List<GearInstance> gear, Dictionary<SkillComponent.SkillHudPositionId, int> skillups, string leaderHeroId, int skillLockValues, int uniqueID, Credential playerFedId, bool isOnline, ClanBonus clanBonus, ArenaWinningStreakStatModifier arenaWinningStreak, ArenaSeasonBonusStatModifier arenaSeasonBonus, OutfitDef outfit)
		{
			HeroID = heroID;
			ZeroBasedStar = star;
			ZeroBasedLevel = level;
			Gear = gear;
			Skillups = skillups;
			LeaderHeroID = leaderHeroId;
			SkillLockValues = skillLockValues;
			UniqueID = uniqueID;
			PlayerFedId = playerFedId;
			IsOnline = isOnline;
			ClanBonus = clanBonus;
			// The clan bonus is one of the modifiers the character is spawned (and revived) with.
			if (clanBonus != null)
				AttributeModifiers.Add(clanBonus);
			// Unlike the clan bonus, the two arena modifiers are only stored here and are not
			// added to AttributeModifiers.
			ArenaWinningStreak = arenaWinningStreak;
			ArenaSeasonBonus = arenaSeasonBonus;
			// Stored as given; a null outfit is accepted.
			Outfit = outfit;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
