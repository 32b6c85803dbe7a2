using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using ModuleCore.extensions;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

using PlayerComponentV2;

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
		}

		[TemplateIgnore(false)]
		public bool IsLocked
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetLock(bool value = true)
		{
		}

		public string HeroID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public DateTime Obtained
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int XP
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int SkillLockValues
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[TemplateIgnore(false)]
		public Dictionary<string, SkillInstance> Skillups
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[TemplateIgnore(false)]
		public List<int> GearUIDs
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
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
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[TemplateIgnore(true)]
		public Stats.MainStats PreCombatStats
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[TemplateIgnore(true)]
		public Stats.MainStats MOBAStartBaseStats
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[TemplateIgnore(true)]
		public Stats.MainStats MOBAStartBonusStats
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[TemplateIgnore(true)]
		public Stats.MainStats MOBAFinalBaseStats
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[TemplateIgnore(true)]
		public Stats.MainStats MOBAFinalBonusStats
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string EquippedOutfit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[TemplateIgnore(true)]
		public OutfitDef Outfit
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[TemplateIgnore(true)]
		public bool IsClone
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
	
		/// <summary>
		/// Exposed as IReadOnlyCollection, so callers cannot add or remove through this property;
		/// the list is replaced through SetGearList or changed through IGearSetter.SetGear.
		/// </summary>
		public IReadOnlyCollection<GearInstance> Gear
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetGearList(List<GearInstance> gearList)
		{
		}

		/// <summary>
		/// A separate notification from the inherited PropertyChanged event.
		/// </summary>
		[method: MethodImpl(MethodImplOptions.NoInlining)]
		public event EventHandler HeroDefChangedEvent;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnsureGearSize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void OnHeroDefChanged()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IGearSetter.SetGear(int slotIndex, GearInstance gearInstance)
		{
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
