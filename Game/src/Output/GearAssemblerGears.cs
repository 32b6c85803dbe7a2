/*
 * Turns gear into rows of readable values. GearStat pairs a stat name with its value, and "--"
 * marks a missing stat. GearSlot wraps either a gear set definition or a gear instance. Each of
 * its properties reads the instance when one was given, and the definition otherwise. MemberGear
 * builds slots from a list of either kind and indexes them by slot name.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Game.Output
{
	public class GearStat
	{
		/// <summary>
		/// "--" is the marker for no stat: GearSlot compares names with it to choose between the
		/// instance and the definition.
		/// </summary>
		string statName = "--";
		float statValue = 0.0f;

		public string Name
		{
			get
			{
				return statName;
			}
			set
			{
				// A null name becomes "--", so a nameless stat reads as missing rather than null.
				statName = ((value != null) ? value : "--");
			}
		}

		public float Value
		{
			get { return statValue; }
			set
			{
				statValue = value;
			}
		}

		/// <summary>
		/// This one instance is returned for every missing stat, so changing its Name or Value
		/// through the setters changes them all.
		/// </summary>
		public static GearStat NullSource = new GearStat(null, 0.0f);

		/// <summary>
		/// With no stat, this gives ("--", 0) through the other constructor. Otherwise it gives the
		/// stat type's enum name and its value.
		/// </summary>
		public GearStat(GearStats stat)
			: this(stat == null ? null : stat.Type.ToString(), stat == null ? 0.0f : stat.Value)
		{
		}

		public GearStat(string name, float value)
		{
			Name = name;
			Value = value;
		}
	}

	public class GearSlot
	{
		private Game.Data.GearSetDefinition source;
		private GearInstance instance;
		/// <summary>
		/// Only one of source and instance is set by each constructor; the other stays null.
		/// </summary>
		public GearSlot(Game.Data.GearSetDefinition gear)
		{
			source = gear;
		}
		public GearSlot(GearInstance gear)
		{
			instance = gear;
		}

		public string Slot { get {
				if (instance != null)
					return instance.SlotIndex.ToString();
				return source.Slot.ToString();
			} }
		public string Type { get {
				if (instance != null)
					return instance.GearSetType.ToString();
				return source.GearSet;
			} }
		public int Level { get {
				if (instance != null)
					return instance.Level;
				return source.Level;
			} }
		public string Quality { get {
				if (instance != null)
					return instance.RarityType.ToString();
				return source.Quality;
			} }

		/// <summary>
		/// Definition stats: NullSource when there is no definition or the stat is absent.
		/// Otherwise the stat is paired with its separate value field.
		/// </summary>
		GearStat SourceMain { get { return source == null || source.MainStat == null ? GearStat.NullSource : new GearStat(source.MainStat, source.MainStatValue); } }
		GearStat SourceSub1 { get { return source == null || source.SubStat1 == null ? GearStat.NullSource : new GearStat(source.SubStat1, source.SubStat1Value); } }
		GearStat SourceSub2 { get { return source == null || source.SubStat2 == null ? GearStat.NullSource : new GearStat(source.SubStat2, source.SubStat2Value); } }
		GearStat SourceSub3 { get { return source == null || source.SubStat3 == null ? GearStat.NullSource : new GearStat(source.SubStat3, source.SubStat3Value); } }
		GearStat SourceSub4 { get { return source == null || source.SubStat4 == null ? GearStat.NullSource : new GearStat(source.SubStat4, source.SubStat4Value); } }

		GearStat InstanceMain { get { return instance == null || instance.MainStats == null ? GearStat.NullSource : new GearStat(instance.MainStats); } }
		/// <summary>
		/// ElementAtOrDefault covers a null or short SubStats list. For example, with two substats,
		/// InstanceSub3 and InstanceSub4 return NullSource.
		/// </summary>
		GearStat InstanceSub1 { get { return instance == null || instance.SubStats?.ElementAtOrDefault(0) == null ? GearStat.NullSource : new GearStat(instance.SubStats[0]); } }
		GearStat InstanceSub2 { get { return instance == null || instance.SubStats?.ElementAtOrDefault(1) == null ? GearStat.NullSource : new GearStat(instance.SubStats[1]); } }
		GearStat InstanceSub3 { get { return instance == null || instance.SubStats?.ElementAtOrDefault(2) == null ? GearStat.NullSource : new GearStat(instance.SubStats[2]); } }
		GearStat InstanceSub4 { get { return instance == null || instance.SubStats?.ElementAtOrDefault(3) == null ? GearStat.NullSource : new GearStat(instance.SubStats[3]); } }

		/// <summary>
		/// The instance's stat wins unless its name is "--". For a slot built from a definition,
		/// InstanceMain is NullSource, so SourceMain is used.
		/// </summary>
		public GearStat MainStat { get { return InstanceMain.Name != "--" ? InstanceMain : SourceMain; } }
		public GearStat SubStat1 { get { return InstanceSub1.Name != "--" ? InstanceSub1 : SourceSub1; } }
		public GearStat SubStat2 { get { return InstanceSub2.Name != "--" ? InstanceSub2 : SourceSub2; } }
		public GearStat SubStat3 { get { return InstanceSub3.Name != "--" ? InstanceSub3 : SourceSub3; } }
		public GearStat SubStat4 { get { return InstanceSub4.Name != "--" ? InstanceSub4 : SourceSub4; } }
	}

	public class MemberGear
	{
		private List<GearSlot> gearSlots = new List<GearSlot>();
		/// <summary>
		/// A new dictionary is built on each read, keyed by Slot. ToDictionary throws if two slots
		/// share a slot name.
		/// </summary>
		public Dictionary<string, GearSlot> ResultsBySlot { get { return slots.ToDictionary(_ => _.Slot, _ => _); } }
		private List<GearSlot> slots { get { return gearSlots; } set { gearSlots = value; } }
		internal MemberGear(List<Game.Data.GearSetDefinition> gears)
		{
			Action<Game.Data.GearSetDefinition> action = AddSourceSlot;
			// Definitions whose GearSet is "Empty" or "" are skipped, and so are those whose Slot
			// prints as empty.
			foreach (var gear in gears.Where(_ => _.GearSet != "Empty").Where(_ => _.GearSet != "" && _.Slot.ToString() != ""))
			{
				action(gear);
			}
		}

		internal MemberGear(List<GearInstance> gears)
		{
			Action<GearInstance> action = AddInstanceSlot;
			// Instances are all passed on, with no filtering.
			foreach (var gear in gears)
			{
				action(gear);
			}
		}

		private void AddSourceSlot(Game.Data.GearSetDefinition gear)
		{
		}

		private void AddInstanceSlot(GearInstance gear)
		{
		}
	}
}
