/*
 * Holds the shared description of a hero: its id, family, group, character class, element,
 * universe, awakening flag, star range, default level, LocId and saga, plus the names of its stats
 * table, template and icon. Each value sits in a private field behind a get/set pair marked
 * NoInlining, and the accessors only read or write that field, with no checks or derived state.
 * GetId returns the same field as HeroID, so the type can be keyed by hero id through
 * IHasId<string>. The type carries the Ixtarex.Aspects FastAccess attribute and implements
 * IFastAccess with an explicit SetFastValue and a static token map.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// Abstract with a protected constructor, so only subclasses are created. The debugger shows an
	/// instance as its Family and Element joined by a hyphen.
	/// </summary>
	[Ixtarex.Aspects.FastAccess]
	[DebuggerDisplay("{Family}-{Element}")]
	public abstract class BaseHeroData : IHasId<string>, IFastAccess
	{
		/// <summary>
		/// This field backs both HeroID and GetId, so setting HeroID also changes the key the
		/// object reports through IHasId.
		/// </summary>
		private string heroId;
		public string HeroID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return heroId; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { heroId = value; }
		}

		private string family;
		public string Family
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return family; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { family = value; }
		}

		private string group;
		public string Group
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return group; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { group = value; }
		}

		/// <summary>
		/// The class reuses the CharClass enum nested in CharacterComponent, so hero data and
		/// characters use the same set of class values.
		/// </summary>
		private CharacterComponent.CharClass characterClass;
		public CharacterComponent.CharClass CharacterClass
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return characterClass; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { characterClass = value; }
		}

		private Element element;
		public Element Element
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return element; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { element = value; }
		}

		private Universe universe;
		public Universe Universe
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return universe; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { universe = value; }
		}

		private bool awakened;
		public bool Awakened
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return awakened; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { awakened = value; }
		}

		/// <summary>
		/// StatsTable, TemplatePath and IconPath are plain strings stored exactly as given. They
		/// stay null until set, and nothing in this type resolves or validates them.
		/// </summary>
		private string statsTable;
		public string StatsTable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return statsTable; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { statsTable = value; }
		}

		private string templatePath;
		public string TemplatePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return templatePath; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { templatePath = value; }
		}

		private string iconPath;
		public string IconPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return iconPath; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { iconPath = value; }
		}

		/// <summary>
		/// MinStar and MaxStar are stored as given. This type never checks that MinStar is at most
		/// MaxStar, and it never clamps either value.
		/// </summary>
		private int minStar;
		public int MinStar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return minStar; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { minStar = value; }
		}

		/// <summary>
		/// The star indexers on GearStatsData and GearPriceTableData take zero-based positions from
		/// 0 to 5. They do not take one-based star numbers.
		/// </summary>
		public int ZeroBasedMinStar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private int maxStar;
		public int MaxStar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return maxStar; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { maxStar = value; }
		}

		public int ZeroBasedMaxStar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private int defaultLevel;
		public int DefaultLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return defaultLevel; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { defaultLevel = value; }
		}
		public int ZeroBasedDefaultLevel
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string locId;
		public string LocId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return locId; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { locId = value; }
		}

		private Saga saga;
		public Saga Saga
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return saga; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { saga = value; }
		}

		/// <summary>
		/// IsMaxXp and IsMaxEvolution are flags that callers set. They are not worked out here from
		/// DefaultLevel, MaxStar or any other field.
		/// </summary>
		private bool isMaxXp;
		public bool IsMaxXp
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isMaxXp; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { isMaxXp = value; }
		}

		private bool isMaxEvolution;
		public bool IsMaxEvolution
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return isMaxEvolution; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { isMaxEvolution = value; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected BaseHeroData()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		/// <summary>
		/// Static, so one map is shared by every BaseHeroData subclass and instance.
		/// </summary>
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// GetId reads the field directly instead of going through HeroID. It returns null until
		/// HeroID has been set.
		/// </summary>
		public string GetId() { return heroId; }
	}
}
