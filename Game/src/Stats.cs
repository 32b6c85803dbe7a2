/*
 * Keeps one float per stat kind of a character and the arithmetic over whole sets of them. Stats
 * stores the values in an array indexed by Stats.Type. Every write through its indexers, Clear,
 * Set, Add or Delta goes through SetIndex, which also hands the value to the named property of
 * that kind, found by reflection. MainStats copies eleven of the kinds out of a Stats. StatValue
 * pairs a kind with a flat part and a percent part, and the StatValueDictionary extensions sum
 * such parts per kind in a dictionary, creating an entry the first time a kind is used.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Sequences;
using Game.Util;

namespace Game
{
	public class Stats : PropertyChanger
	{
		#region Basic Stat

		/// <summary>
		/// Each named property matches a Type member of the same name, and namedStats finds it by
		/// that name with GetProperty. Renaming a property without renaming its enum member stops
		/// SetIndex from passing values to it.
		/// </summary>
		public float Health { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float HealthPerSecond { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float Attack { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float Defense { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float AttackSpeed { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float MoveSpeed { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float Range { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float CritRate { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float CritDamage { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float CritResistance { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float Accuracy { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float Resistance { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float DamagePerSecond { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float DamageFlatIncrease { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float DamageFlatReduction { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float DamageReflection { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float DamageDealtMultiplier { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float DamageReceivedMultiplier { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float DOTDamageReceivedMultiplier { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float HealDealtMultiplier { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float HealReceivedMultiplier { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float HealthPassive { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float Glancing { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float Endure { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float EndurePassive { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float MortalWounds { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float Blind { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float Immunity { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float Invulnerability { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float BuffBlocker { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float BuffShield { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float DebuffShield { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float SkillCooldownIncreaseBlocker { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float SkillCooldownReductionBlocker { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float Immobility { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float Evasion { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float BuffTenacity { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float DebuffTenacity { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float SkillCooldownSpeed { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float SkillCooldownSpeed_Tutorial { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float HealthLeech { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float StunRate { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float ApplyBlight { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float RemoveBlight { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float ApplyWithering { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float Silence { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float LegendaryResistance { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float MinimumResistanceProbability { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float PVECharacterAttackSpeedMultiplier { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float SuperDamageMultiplier { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float HyperdriveFillRate { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float BasicSkillDamageMultiplier { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float AllyDefShield { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float DelayDamage { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float SharedDamage { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		public float MOBARestrictedVision { [MethodImpl(MethodImplOptions.NoInlining)]internal set; [MethodImpl(MethodImplOptions.NoInlining)]get; }

		#endregion

		private float[] stats;

		/// <summary>
		/// Compares stat kinds for the dictionaries keyed by them.
		/// </summary>
		public static readonly IEqualityComparer<Type> typeComparer = EqualityComparer<Type>.Default;

		/// <summary>
		/// The member order is the index into values and into namedStats. Inserting a member shifts
		/// every later index, and any float[] passed to Set must follow the same order.
		/// </summary>
		[ScriptableAttribute]
		public enum Type
		{
			Health,
			HealthPerSecond,
			Attack,
			Defense,
			AttackSpeed,
			MoveSpeed,
			Range,
			CritRate,
			CritDamage,
			CritResistance,
			Accuracy,
			Resistance,
			DamagePerSecond,
			DamageFlatIncrease,
			DamageFlatReduction,
			DamageReflection,
			DamageDealtMultiplier,
			DamageReceivedMultiplier,
			DOTDamageReceivedMultiplier,
			HealDealtMultiplier,
			HealReceivedMultiplier,
			HealthPassive,
			Glancing,
			Endure,
			EndurePassive,
			MortalWounds,
			Blind,
			Immunity,
			Invulnerability,
			BuffBlocker,
			BuffShield,
			DebuffShield,
			SkillCooldownIncreaseBlocker,
			SkillCooldownReductionBlocker,
			Immobility,
			Evasion,
			BuffTenacity,
			DebuffTenacity,
			SkillCooldownSpeed,
			SkillCooldownSpeed_Tutorial,
			HealthLeech,
			StunRate,
			ApplyBlight,
			RemoveBlight,
			ApplyWithering,
			Silence,
			LegendaryResistance,
			MinimumResistanceProbability,
			PVECharacterAttackSpeedMultiplier,
			SuperDamageMultiplier,
			HyperdriveFillRate,
			BasicSkillDamageMultiplier,
			AllyDefShield,
			DelayDamage,
			SharedDamage,
			MOBARestrictedVision,
			/// <summary>
			/// Damage dealt by moving (an outfit's bonus, taken off at death and given back on
			/// revive).
			/// </summary>
			MoveDamage,
			/// <summary>
			/// Count must stay last. It is one past the final stat, so it equals the number of stat
			/// kinds: Health at 0 through MoveDamage at 56 gives Count = 57. It is not a real stat.
			/// </summary>
			Count,
		}

		private static readonly Type[] basicStats;

		/// <summary>
		/// Each read builds a new Stats with every value at zero, so one caller's changes never
		/// reach another caller's copy.
		/// </summary>
		public static Stats Default				{ [MethodImpl(MethodImplOptions.NoInlining)]get { return new Stats(); } }
		public static IEnumerable<Type> BasicStats	{ [MethodImpl(MethodImplOptions.NoInlining)]get; }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public Stats()
		{
		}

		/// <summary>
		/// Stats are written and read by index or type, and also read
		/// through the named properties.
		/// </summary>
		public float this[int idx] { [MethodImpl(MethodImplOptions.NoInlining)]get { return values[idx]; } [MethodImpl(MethodImplOptions.NoInlining)]set { SetIndex(idx, value); } }
		/// <summary>
		/// Casting the kind to int gives the same slot as the int indexer. Type.Count (57) is past
		/// the end of values and throws IndexOutOfRangeException.
		/// </summary>
		public float this[Type type] { [MethodImpl(MethodImplOptions.NoInlining)]get { return values[(int)type]; } [MethodImpl(MethodImplOptions.NoInlining)]set { SetIndex((int)type, value); } }

		/// <summary>
		/// One value per stat kind, at the kind's index.
		/// </summary>
		private readonly float[] values = new float[(int)Type.Count];

		/// <summary>
		/// The single write path for a value: it stores the value in the array first, then passes
		/// it to the kind's named property. namedStats is built from Enum.GetValues, so it has 58
		/// slots, Count included. The slots for MoveDamage and Count hold null because no property
		/// has those names, so for MoveDamage only the array changes.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetIndex(int idx, float value)
		{
			values[idx] = value;
			// Read back through the named property of that kind.
			namedStats[idx]?.SetValue(this, value);
		}

		/// <summary>
		/// The named property of each stat kind, at the kind's index (null for a kind without one).
		/// </summary>
		private static readonly System.Reflection.PropertyInfo[] namedStats = Array.ConvertAll((Type[])Enum.GetValues(typeof(Type)), type => typeof(Stats).GetProperty(type.ToString(), typeof(float)));

		/// <summary>
		/// Zeroes each kind through SetIndex so the named properties drop to 0 as well. Clearing
		/// the array directly would leave the properties at their old values.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Clear()
		{
			for (int i = 0; i < values.Length; i++)
				SetIndex(i, 0f);
		}

		/// <summary>
		/// The parameter hides the field, so this.values is the object's own array. Only the
		/// leading kinds that both arrays have are copied. A 3-element array sets Health,
		/// HealthPerSecond and Attack and leaves the rest unchanged, and entries past index 56 are
		/// ignored. A null array throws when its Length is read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Set(float[] values)
		{
			for (int i = 0; i < Math.Min(values.Length, this.values.Length); i++)
				SetIndex(i, values[i]);
		}

		/// <summary>
		/// Both arrays are Type.Count long, so every kind is copied from rhs. A null rhs throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Set(Stats rhs)
		{
			Set(rhs.values);
		}

		/// <summary>
		/// Adds kind by kind in place: Attack 100 plus an rhs Attack of 25 becomes 125. rhs is only
		/// read.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Add(Stats rhs)
		{
			for (int i = 0; i < values.Length; i++)
				SetIndex(i, values[i] + rhs.values[i]);
		}

		/// <summary>
		/// A new Stats holding, for each stat, this value less the other's.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Stats Delta(Stats rhs)
		{
			// The result is a fresh object, so neither input changes. Attack 120 here and 100 in
			// rhs gives 20, and a lower value here gives a negative entry.
			Stats delta = new Stats();
			for (int i = 0; i < values.Length; i++)
				delta.SetIndex(i, values[i] - rhs.values[i]);
			return delta;
		}

		/// <summary>
		/// Holds a copy, not a view. Its values are taken when Set runs and do not follow later
		/// changes to the source Stats. Its setters are private, so only the constructor taking a
		/// Stats and Set fill it.
		/// </summary>
		public class MainStats
		{
			/// <summary>
			/// This indexer accepts only a Stats.Type, not an int; a stat this set doesn't keep reads 0.
			/// </summary>
			public float this[Type type] { [MethodImpl(MethodImplOptions.NoInlining)]get { return GetIndex(type); } [MethodImpl(MethodImplOptions.NoInlining)]set { SetIndex(type, value); } }
			/// <summary>
			/// Covers the same eleven kinds as SetIndex below. A kind added to one switch but not
			/// the other would be stored and read back as 0, or never stored.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private float GetIndex(Type idx)
			{
				switch (idx)
				{
					case Type.Health: return Health;
					case Type.Attack: return Attack;
					case Type.Defense: return Defense;
					case Type.AttackSpeed: return AttackSpeed;
					case Type.CritRate: return CritRate;
					case Type.CritDamage: return CritDamage;
					case Type.Accuracy: return Accuracy;
					case Type.Resistance: return Resistance;
					case Type.MoveSpeed: return MoveSpeed;
					case Type.Range: return Range;
					case Type.SkillCooldownSpeed: return SkillCooldownSpeed;
				}
				return 0;
			}
			/// <summary>
			/// Kinds that match no case fall through without any effect.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			private void SetIndex(Type idx, float value)
			{
				// Only the eleven stats of this set are kept; the others are left out.
				switch (idx)
				{
					case Type.Health: Health = value; break;
					case Type.Attack: Attack = value; break;
					case Type.Defense: Defense = value; break;
					case Type.AttackSpeed: AttackSpeed = value; break;
					case Type.CritRate: CritRate = value; break;
					case Type.CritDamage: CritDamage = value; break;
					case Type.Accuracy: Accuracy = value; break;
					case Type.Resistance: Resistance = value; break;
					case Type.MoveSpeed: MoveSpeed = value; break;
					case Type.Range: Range = value; break;
					case Type.SkillCooldownSpeed: SkillCooldownSpeed = value; break;
				}
			}

			public float Health { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
			public float Attack { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
			public float Defense { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
			public float AttackSpeed { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
			public float CritRate { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
			public float CritDamage { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
			public float Accuracy { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
			public float Resistance { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
			public float MoveSpeed { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
			public float Range { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
			public float SkillCooldownSpeed { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; }

			/// <summary>
			/// Every kept stat starts at 0.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public MainStats()
			{
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public MainStats(Stats allStats)
			{
				Set(allStats);
			}

			/// <summary>
			/// Walks all 57 kinds by number and lets SetIndex drop those outside the eleven. A null
			/// allStats throws on the first read.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public void Set(Stats allStats)
			{
				for (int i = 0; i < (int)Type.Count; i++)
					SetIndex((Type)i, allStats[i]);
			}
		}
	}

	/// <summary>
	/// Pairs a stat kind with one amount and a flag saying whether that amount is a percentage. Its
	/// members are internal, so only this assembly builds or reads it.
	/// </summary>
	class StatBonus
	{
		private Stats.Type type;
		private float bonus;
		private bool isPercent;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal StatBonus()
		{

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal StatBonus(Stats.Type type)
		{
		}

		internal Stats.Type Type { [MethodImpl(MethodImplOptions.NoInlining)]get { return type; } [MethodImpl(MethodImplOptions.NoInlining)]set { type = value; } }
		internal float Value { [MethodImpl(MethodImplOptions.NoInlining)]get { return bonus; } [MethodImpl(MethodImplOptions.NoInlining)]set { bonus = value; } }
		internal bool IsPercent { [MethodImpl(MethodImplOptions.NoInlining)]get { return isPercent; } [MethodImpl(MethodImplOptions.NoInlining)]set { isPercent = value; } }
	}

	/// <summary>
	/// Carries both parts at once. CalcStats in StatsComponent adds Flat to a stat and then raises
	/// it by Percent hundredths, so a Percent of 10 means +10%.
	/// </summary>
	public class StatValue
	{
		private Stats.Type type;
		private float flat;
		private float percent;

		public Stats.Type Type { [MethodImpl(MethodImplOptions.NoInlining)]get { return type; } [MethodImpl(MethodImplOptions.NoInlining)]internal set { type = value; } }
		public float Flat { [MethodImpl(MethodImplOptions.NoInlining)]get { return flat; } [MethodImpl(MethodImplOptions.NoInlining)]internal set { flat = value; } }
		public float Percent { [MethodImpl(MethodImplOptions.NoInlining)]get { return percent; } [MethodImpl(MethodImplOptions.NoInlining)]internal set { percent = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatValue()
		{
		}

		/// <summary>
		/// The stat kind with its flat and percent parts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatValue(Stats.Type type, float flat, float percent)
		{
			this.type = type;
			this.flat = flat;
			this.percent = percent;
		}

		/// <summary>
		/// A flat value for the stat named (a Stats.Type name, case ignored), as bonus data lists it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatValue(string stat, float value)
		{
			// Enum.Parse with ignoreCase true maps "attack" to Attack and also accepts numeric
			// strings. An unknown name throws ArgumentException. Percent stays 0.
			type = (Stats.Type)Enum.Parse(typeof(Stats.Type), stat, true);
			flat = value;
		}

		/// <summary>
		/// No change: zero flat and zero percent.
		/// </summary>
		public static StatValue None { [MethodImpl(MethodImplOptions.NoInlining)]get { return new StatValue(); } }

		/// <summary>
		/// Type stays at its default, Health (0). DiffAdd and Subtract take the kind from their own
		/// argument, so the Type is not read there.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static StatValue Additive(float flat)
		{
			return new StatValue { flat = flat };
		}

		/// <summary>
		/// Flat stays 0 and Type defaults to Health, as in Additive. Percent is in hundredths, so
		/// 25 means +25% once CalcStats applies it.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static StatValue Multiplicative(float percent)
		{
			return new StatValue { percent = percent };
		}
	}
	/// <summary>
	/// A stat modifier's values by stat kind: a change adds to (or takes from) the kind's flat and
	/// percent parts, the entry made on first use.
	/// </summary>
	public static class StatValueDictionary
	{
		/// <summary>
		/// Adds both parts to the entry for the type argument, not for value.Type. Example: Attack
		/// at flat 10 and percent 5, plus Additive(3), gives flat 13 and percent 5. A null value
		/// throws.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void DiffAdd(this Dictionary<Stats.Type, StatValue> stats, Stats.Type type, StatValue value)
		{
			StatValue current = Entry(stats, type);
			current.Flat += value.Flat;
			current.Percent += value.Percent;
		}

		/// <summary>
		/// Mirrors DiffAdd, so subtracting the same value undoes it exactly. The entry is kept even
		/// when both parts return to 0. Subtracting from a missing kind creates an entry with
		/// negative parts.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Subtract(this Dictionary<Stats.Type, StatValue> stats, Stats.Type type, StatValue value)
		{
			StatValue current = Entry(stats, type);
			current.Flat -= value.Flat;
			current.Percent -= value.Percent;
		}

		/// <summary>
		/// Returns the stored instance itself. StatValue is a class, so the += and -= in the
		/// callers change the dictionary's entry in place without writing it back.
		/// </summary>
		static StatValue Entry(Dictionary<Stats.Type, StatValue> stats, Stats.Type type)
		{
			StatValue current;
			if (!stats.TryGetValue(type, out current))
			{
				current = new StatValue { Type = type };
				stats[type] = current;
			}
			return current;
		}
	}
}
