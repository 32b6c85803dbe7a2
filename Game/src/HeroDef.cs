using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace Game
{
	/// <summary>
	/// The debugger label shows hero id, display star and display level.
	/// </summary>
	[DebuggerDisplay("{HeroID} {DisplayStar}* lvl:{DisplayLevel}")]
	public class HeroDef : InventoryInstance, IGearSetter
	{
		/// <summary>
		/// These static readonly limits can be assigned only in an initializer or the static
		/// constructor.
		/// </summary>
		public static readonly int MaxGear;
		public static readonly int MaxStar;

		bool isLocked;
		string heroId;
		DateTime obtained;
		int xp;
		int skillLockValues;
		/// <summary>
		/// Keyed by string, so each key maps to exactly one SkillInstance.
		/// </summary>
		Dictionary<string, SkillInstance> skillups;
		List<int> gearUIDs;
		Stats.MainStats baseStats;
		Stats.MainStats preCombatStats;
		Stats.MainStats mobaStartBaseStats;
		Stats.MainStats mobaStartBonusStats;
		Stats.MainStats mobaFinalBaseStats;
		Stats.MainStats mobaFinalBonusStats;
		string equippedOutfit;
		OutfitDef outfitDef;
		bool isClone;
		List<GearInstance> gear;

        public int MaxLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			private set;
		}

		public int DisplayLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HeroDef()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLevel(MetaComponent meta, int level)
		{
			// The hero's star has its last level in the meta's experience table.
			MaxLevel = meta.GetHeroMaxLevel(Star);
			Level = System.Math.Min(level, MaxLevel);
		}

		[TemplateIgnore(false)]
		public bool IsLocked
		{
			get { return isLocked; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isLocked = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLock(bool value = true)
		{
		}

		public string HeroID
		{
			get { return heroId; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				heroId = value;
			}
		}

		public DateTime Obtained
		{
			get { return obtained; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				obtained = value;
			}
		}

		public int XP
		{
			get { return xp; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				xp = value;
			}
		}

		public int SkillLockValues
		{
			get { return skillLockValues; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				skillLockValues = value;
			}
		}

		[TemplateIgnore(false)]
		public Dictionary<string, SkillInstance> Skillups
		{
			get { return skillups; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				skillups = value;
			}
		}

		[TemplateIgnore(false)]
		public List<int> GearUIDs
		{
			get { return gearUIDs; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				gearUIDs = value;
			}
		}

		/// <summary>
		/// Has the NotifyCollectionChangedEventHandler signature, so it can be attached to a
		/// collection's CollectionChanged event.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void GearUIDs_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// Has the PropertyChangedEventHandler signature, matching a change on an element of a
		/// collection.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void GearUIDs_CollectionElementPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
		}

		[TemplateIgnore(true)]
		public Stats.MainStats BaseStats
		{
			get { return baseStats; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				baseStats = value;
			}
		}

		[TemplateIgnore(true)]
		public Stats.MainStats PreCombatStats
		{
			get { return preCombatStats; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				preCombatStats = value;
			}
		}

		[TemplateIgnore(true)]
		public Stats.MainStats MOBAStartBaseStats
		{
			get { return mobaStartBaseStats; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mobaStartBaseStats = value;
			}
		}

		[TemplateIgnore(true)]
		public Stats.MainStats MOBAStartBonusStats
		{
			get { return mobaStartBonusStats; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mobaStartBonusStats = value;
			}
		}

		[TemplateIgnore(true)]
		public Stats.MainStats MOBAFinalBaseStats
		{
			get { return mobaFinalBaseStats; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mobaFinalBaseStats = value;
			}
		}

		[TemplateIgnore(true)]
		public Stats.MainStats MOBAFinalBonusStats
		{
			get { return mobaFinalBonusStats; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				mobaFinalBonusStats = value;
			}
		}

		public string EquippedOutfit
		{
			get { return equippedOutfit; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				equippedOutfit = value;
			}
		}

		[TemplateIgnore(true)]
		public OutfitDef Outfit
		{
			get { return outfitDef; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				outfitDef = value;
			}
		}

		[TemplateIgnore(true)]
		public bool IsClone
		{
			get { return isClone; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isClone = value;
			}
		}
	
		/// <summary>
		/// Exposed as IReadOnlyCollection, so callers cannot add or remove through this property;
		/// the list is replaced through SetGearList or changed through IGearSetter.SetGear.
		/// </summary>
		public IReadOnlyCollection<GearInstance> Gear
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return gear; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetGearList(List<GearInstance> gearList)
		{
			gear = gearList;
		}

		/// <summary>
		/// A separate notification from the inherited PropertyChanged event.
		/// </summary>
		[method: MethodImpl(MethodImplOptions.NoInlining)]
		public event EventHandler HeroDefChangedEvent;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnsureGearSize()
		{
			// The saved slots (GearUIDs) reach every slot the gear fills; -1 marks an empty one.
			if (gearUIDs == null)
				gearUIDs = new List<int>();
			int slots = gear == null || gear.Count == 0 ? MaxGear : Math.Max(MaxGear, System.Linq.Enumerable.Max(gear, g => g.SlotIndex) + 1);
			while (gearUIDs.Count < slots)
				gearUIDs.Add(-1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnHeroDefChanged()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IGearSetter.SetGear(int slotIndex, GearInstance gearInstance)
		{
			// The gear of that slot is replaced (removed when none is given).
			if (gear == null)
				gear = new List<GearInstance>();
			gear.RemoveAll(g => g != null && g.SlotIndex == slotIndex);
			if (gearInstance != null)
			{
				gearInstance.SlotIndex = slotIndex;
				gear.Add(gearInstance);
			}
			// The slot's gear is kept by its id in the saved slots.
			EnsureGearSize();
			if (slotIndex < gearUIDs.Count)
				gearUIDs[slotIndex] = gearInstance != null ? gearInstance.UniqueID : -1;
		}

		/// <summary>
		/// The collection key the hero is filed under (its element), the vote category of that
		/// element, and, for an awakened hero, its un-awakened form (null otherwise).
		/// </summary>
		public string Element { get; set; }
		public string VotingCategory { get; set; }
		public HeroDef UnawakenedHeroDef { get; set; }

		/// <summary>
		/// Whether the hero is the player's representative / the hero the player lends to friends
		/// (one hero each at most), and what unsummoning it pays back per star.
		/// </summary>
		public bool IsRepresentative { get; set; }
		public bool IsLendingHero { get; set; }
		public int UnsummonPricePerStar { get; set; }

		/// <summary>
		/// Keeps the hero's PvE stats: the base ones and the ones before combat.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetPVEStats(Stats baseStats, Stats preCombatStats)
		{
			BaseStats = new Stats.MainStats(baseStats);
			PreCombatStats = new Stats.MainStats(preCombatStats);
		}

		/// <summary>
		/// The level of the hero's skill with the given id, 0 when the hero has no such skill.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public int FindSkillByID(string skillId)
		{
			SkillInstance skill;
			return skillups != null && skillId != null && skillups.TryGetValue(skillId, out skill) && skill != null ? skill.Level : 0;
		}

		/// <summary>
		/// A copy of this hero, marked as a clone.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override InventoryInstance Clone()
		{
			HeroDef clone = (HeroDef)MemberwiseClone();
			clone.isClone = true;
			return clone;
		}

		/// <summary>
		/// Runs once, before HeroDef is first used; the only place besides initializers where
		/// MaxGear and MaxStar can be set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static HeroDef()
		{
		}
	}
}
