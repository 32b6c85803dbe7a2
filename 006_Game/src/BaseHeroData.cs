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
		private string heroId;
		public string HeroID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string family;
		public string Family
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string group;
		public string Group
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private CharacterComponent.CharClass characterClass;
		public CharacterComponent.CharClass CharacterClass
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private Element element;
		public Element Element
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private Universe universe;
		public Universe Universe
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private bool awakened;
		public bool Awakened
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string statsTable;
		public string StatsTable
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string templatePath;
		public string TemplatePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private string iconPath;
		public string IconPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private int minStar;
		public int MinStar
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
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
			set
			{
			}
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
			set
			{
			}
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
			set
			{
			}
		}

		private Saga saga;
		public Saga Saga
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private bool isMaxXp;
		public bool IsMaxXp
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private bool isMaxEvolution;
		public bool IsMaxEvolution
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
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
	}
}
