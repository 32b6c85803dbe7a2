/*
 * Computes a character's stats in stages and tells listeners when they change. OnCreate allocates
 * one Stats per CalculatedStatLevel up to Combat. Init then fills Base from the hero's table at
 * the current star and level, derives PreCombat from Base and Combat from PreCombat, and raises
 * StatsChangedEvent; each derived level also gets the modifiers registered for it. Adding or
 * removing a modifier, or a registered modifier reporting a change, reruns the PreCombat and
 * Combat steps. The same objects in CalculatedStats are refilled each time, so references to them
 * stay current.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Game.Util;

namespace Game
{
	[Ixtarex.Sequences.Scriptable]
	[Ixtarex.Engine.Component("Character/Stats", false)]
	public class StatsComponent : Ixtarex.Engine.Component, IRecyclableCharacterComponent, IFastAccess
	{
		[Ixtarex.Sequences.Scriptable]
		public int ZeroBasedLevel { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; }
		[Ixtarex.Sequences.Scriptable]
		public int ZeroBasedStar { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; }

		private string statTable;
		/// <summary>
		/// Assigning a different name marks the table invalid.
		/// </summary>
		public string StatTable
		{
			get { return statTable; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { if (statTable == value) return; statTable = value; IsValidStatTable = false; }
		}

		/// <summary>
		/// Becomes true only when ApplyBaseStat has found the hero and evaluated its table. Starts
		/// false.
		/// </summary>
		[TemplateIgnore(true)]
		public bool IsValidStatTable { [MethodImpl(MethodImplOptions.NoInlining)]private set; [MethodImpl(MethodImplOptions.NoInlining)]get; } = false;

		/// <summary>
		/// Indexed by (int)CalculatedStatLevel. It stays null until OnCreate, which is why
		/// OnStatModifierChanged checks it.
		/// </summary>
		internal Stats[] CalculatedStats;

		/// <summary>
		/// The gear the character wears (its GearComponent's), or null when it has none.
		/// </summary>
		internal List<GearInstance> EquippedGear
		{
			// Looks the GearComponent up on every read rather than caching it.
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { GearComponent gear = GameObject.GetComponent<GearComponent>(); return gear != null ? gear.Gear : null; }
		}

		/// <summary>
		/// Created by the first AddStatModifier. While it is null, CalcStats only copies the source
		/// level.
		/// </summary>
		private Dictionary<CalculatedStatLevel, List<IStatModifier>> statModifiers;
		private bool combatStarted = false;
		private EventHandler statsChanged;

		/// <summary>
		/// When non-null, each entry replaces the computed Combat value of its kind.
		/// </summary>
		private Dictionary<Stats.Type, float> overriddenStats;

		private GameDatabase gameDatabase;
		private DatabaseLoader currentDatabaseLoader;
		public static readonly int MaxNumberOfStars;
		private static readonly Stats.Type[] zeroCapStats;

		public event EventHandler StatsChangedEvent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add { statsChanged += value; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove { statsChanged -= value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public StatsComponent()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			gameDatabase = GameApplication.Instance.GameDefinition.GetComponent<GameDatabase>(true);
			// Combat + 1 slots give every level up to Combat its own Stats. Each Stats is created
			// once here and only refilled afterwards.
			CalculatedStats = new Stats[(int)CalculatedStatLevel.Combat + 1];
			for (int i = 0; i < CalculatedStats.Length; ++i)
				CalculatedStats[i] = new Stats();
		}

		/// <summary>
		/// The character starts with its stats at the star and level it has (a spawner's Init sets
		/// them again).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			Init(ZeroBasedStar, ZeroBasedLevel);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnPostStart()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void InitDatabase(bool isMOBA)
		{
		}

		/// <summary>
		/// Order matters: PreCombat is computed from Base and Combat from PreCombat. Listeners are
		/// told only after all three are current. OnCreate must have run first.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Init(int zeroBasedStar, int zeroBasedLevel)
		{
			ZeroBasedStar = zeroBasedStar;
			ZeroBasedLevel = zeroBasedLevel;
			ApplyBaseStat();
			CalcPreCombatStats();
			CalcCombatStats();
			OnStatsChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Init(SpawnedHeroData data)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Reset()
		{
		}

		/// <summary>
		/// Set copies srcStats into dstStats, so dstStats stays the same object.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CalcStats(CalculatedStatLevel srcLvl, Stats srcStats, CalculatedStatLevel dstLvl, ref Stats dstStats)
		{
			dstStats.Set(srcStats);
			// The modifiers of the level: their flat parts add to a stat, then their percent parts
			// raise it by that many hundredths.
			List<IStatModifier> modifiers;
			if (statModifiers != null && statModifiers.TryGetValue(dstLvl, out modifiers))
			{
				var flat = new float[(int)Stats.Type.Count];
				var percent = new float[(int)Stats.Type.Count];
				foreach (IStatModifier modifier in modifiers)
				{
					// A modifier whose ModifiedStats is null counts as giving nothing.
					foreach (StatValue value in modifier.ModifiedStats ?? new StatValue[0])
					{
						// Values outside 0..56, Count included, are skipped so they cannot index
						// past the arrays.
						if (value.Type >= 0 && value.Type < Stats.Type.Count)
						{
							flat[(int)value.Type] += value.Flat;
							percent[(int)value.Type] += value.Percent;
						}
					}
				}
				// Percents are summed before they multiply. Example: Attack 100 with flat parts
				// +20 and +10 and percent parts +50 and -10 gives (100 + 30) * (1 + 40/100) = 182.
				// A percent total of -100 gives 0.
				for (int i = 0; i < flat.Length; ++i)
					dstStats[i] = (dstStats[i] + flat[i]) * (1f + percent[i] / 100f);
			}
			// The overrides hold on the combat stats.
			if (dstLvl == CalculatedStatLevel.Combat && overriddenStats != null)
			{
				// Overrides run after the modifiers, so an overridden kind ignores every modifier
				// at this level.
				foreach (KeyValuePair<Stats.Type, float> overridden in overriddenStats)
					dstStats[overridden.Key] = overridden.Value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CalcStats(CalculatedStatLevel srcLvl, CalculatedStatLevel dstLvl)
		{
			CalcStats(srcLvl, CalculatedStats[(int)srcLvl], dstLvl, ref CalculatedStats[(int)dstLvl]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void CalcPreCombatStats()
		{
			CalcStats(CalculatedStatLevel.Base, CalculatedStatLevel.PreCombat);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void CalcCombatStats()
		{
			CalcStats(CalculatedStatLevel.PreCombat, CalculatedStatLevel.Combat);
			ApplyCaps(CalculatedStats[(int)CalculatedStatLevel.Combat]);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyCaps(Stats stats)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected void OnTableRefreshed(Database database)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplyBaseStat()
		{
			// The base stats are the character's hero's in the game tables, at its star and level.
			CharacterComponent character = GameObject.GetComponent<CharacterComponent>();
			// FirstOrDefault takes the first hero with a matching HeroID. With no database, no
			// CharacterComponent or no match, the result is null.
			HeroData hero = gameDatabase != null && character != null ? System.Linq.Enumerable.FirstOrDefault(gameDatabase.Heroes, h => h.HeroID == character.HeroID) : null;
			Stats baseStats = CalculatedStats[(int)CalculatedStatLevel.Base];
			// Base is cleared before the null check. A character without a hero therefore ends
			// with every base stat at 0, while StatTable and IsValidStatTable keep their earlier
			// values.
			baseStats.Clear();
			if (hero == null)
				return;
			StatTable = hero.StatsTable;
			// The level goes in one-based, so ZeroBasedLevel 0 is evaluated as level 1, while the
			// star stays zero-based.
			hero.EvaluateStats(ZeroBasedStar, ZeroBasedLevel + 1, baseStats, statTable, false, false, EquippedGear, null, 0, null);
			IsValidStatTable = true;
		}

		/// <summary>
		/// Computes the pre-combat and combat stats again and tells the listeners, as when a
		/// modifier changes (the character's player flag changed).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ForceApplication()
		{
			CalcPreCombatStats();
			CalcCombatStats();
			OnStatsChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ApplyStats(CalculatedStatLevel dst, Stat xlsStats)
		{
		}

		/// <summary>
		/// Subscribes to the modifier's change event and recomputes at once so its effect shows
		/// immediately. The same modifier added at two levels is subscribed twice, so each of its
		/// changes then recomputes twice.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void AddStatModifier(CalculatedStatLevel statLevel, IStatModifier statModifier)
		{
			if (statModifiers == null)
				statModifiers = new Dictionary<CalculatedStatLevel, List<IStatModifier>>();
			List<IStatModifier> modifiers;
			if (!statModifiers.TryGetValue(statLevel, out modifiers))
				statModifiers[statLevel] = modifiers = new List<IStatModifier>();
			// A modifier is taken in once a level; its changes are followed until it is removed.
			if (modifiers.Contains(statModifier))
				return;
			modifiers.Add(statModifier);
			statModifier.StatModifierChanged += OnStatModifierChanged;
			OnStatModifierChanged(statModifier, EventArgs.Empty);
		}

		/// <summary>
		/// Does nothing when the modifier is not registered at that level. Otherwise it
		/// unsubscribes and recomputes without the modifier, and an emptied list stays in the
		/// dictionary.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void RemoveStatModifier(CalculatedStatLevel statLevel, IStatModifier statModifier)
		{
			List<IStatModifier> modifiers;
			if (statModifiers == null || !statModifiers.TryGetValue(statLevel, out modifiers) || !modifiers.Remove(statModifier))
				return;
			statModifier.StatModifierChanged -= OnStatModifierChanged;
			OnStatModifierChanged(statModifier, EventArgs.Empty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnStatModifierChanged(object sender, EventArgs e)
		{
			// The stats are computed again with what the modifiers now give.
			if (CalculatedStats != null)
			{
				CalcPreCombatStats();
				CalcCombatStats();
			}
			// Listeners are told even before OnCreate, when nothing was recomputed.
			OnStatsChanged();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnStatsChanged()
		{
			statsChanged?.Invoke(this, EventArgs.Empty);
		}

		#region IRecyclableCharacterComponent and IFastAccess implementation

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IRecyclableCharacterComponent.FinishInitialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IRecyclableCharacterComponent.Cleanup()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		#endregion
	}
}
