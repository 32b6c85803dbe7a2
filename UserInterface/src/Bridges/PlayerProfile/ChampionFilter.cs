/*
 * Keeps champion filter and sort settings in private fields. Each field is set through its own
 * write-only property, and only SortDescending can be read back. The settings are meant to be
 * filled by object initializers such as the one on ID_DESC; the initializer runs after the
 * constructor, so ID_DESC ends with SortDescending true.
 */
using System.Collections.Generic;
using Game;
using static Game.CharacterComponent;

namespace UserInterface.Bridges.PlayerProfile
{
	/// <summary>
	/// ID_DESC and NONE are single shared instances with public setters, so a value set on either
	/// one changes what every holder of that instance sees.
	/// </summary>
	public class ChampionFilter
	{
		/// <summary>
		/// Every champion, by id, highest first.
		/// </summary>
		public static readonly ChampionFilter ID_DESC = new ChampionFilter { SortDescending = true };

		/// <summary>
		/// No filter: every champion, as it comes.
		/// </summary>
		public static readonly ChampionFilter NONE = new ChampionFilter();

		private int _starMin;
		private int _starMax;
		private int _levelMin;
		private int _exceptionId;
		private bool _onlyMaxEvolution;
		/// <summary>
		/// The setter stores the caller's list itself, not a copy, so changes the caller later
		/// makes to that list show through here; the same goes for SortConditions and the Elements
		/// array.
		/// </summary>
		private List<int> _exceptionIds;
		private HeroData _powerUpTarget;
		private string _family;
		private Element[] _elements;
		private bool _showLocked;
		/// <summary>
		/// As with the other bool? fields, null is a third value kept apart from true and false.
		/// </summary>
		private bool? _onlyMaxLevel;
		private List<ChampionFilterSortType> _sortConditions;
		private bool _sortDescending;
		private bool? _sortAvailable;
		private bool _sortElement;
		private bool _sortFamily;
		private bool? _canBeUsedInCombat;
		private bool? _mobaCompatible;
		private bool? _awakened;
		private bool? _hasBeenObtained;
		private CharClass? _role;
		private bool _showHidden;

		public int Star
		{
			set { }
		}

		public int StarMin
		{
			set { _starMin = value; }
		}

		public int StarMax
		{
			set { _starMax = value; }
		}

		public int LevelMin
		{
			set { _levelMin = value; }
		}

		public int ExceptionId
		{
			set { _exceptionId = value; }
		}

		public bool IsMaxEvolution
		{
			set { _onlyMaxEvolution = value; }
		}

		public List<int> ExceptionIds
		{
			set { _exceptionIds = value; }
		}

		public HeroData PowerUpTarget
		{
			set { _powerUpTarget = value; }
		}

		public string Family
		{
			set { _family = value; }
		}

		public Element[] Elements
		{
			set { _elements = value; }
		}

		public bool ShowLocked
		{
			set { _showLocked = value; }
		}

		public bool? OnlyMaxLevel
		{
			set { _onlyMaxLevel = value; }
		}

		public List<ChampionFilterSortType> SortConditions
		{
			set { _sortConditions = value; }
		}

		public bool SortDescending
		{
			// The only getter in the class, so this is the only setting callers can read back
			// after setting it.
			get { return _sortDescending; }
			set { _sortDescending = value; }
		}

		public bool? SortAvailable
		{
			set { _sortAvailable = value; }
		}

		public bool SortElement
		{
			set { _sortElement = value; }
		}

		public bool SortFamily
		{
			set { _sortFamily = value; }
		}

		public bool? CanBeUsedInCombat
		{
			set { _canBeUsedInCombat = value; }
		}

		public bool? MOBACompatible
		{
			set { _mobaCompatible = value; }
		}

		public bool? Awakened
		{
			set { _awakened = value; }
		}

		public bool? HasBeenObtained
		{
			set { _hasBeenObtained = value; }
		}

		public CharClass? Role
		{
			set { _role = value; }
		}

		public bool ShowHidden
		{
			set { _showHidden = value; }
		}

		public ChampionFilter(int star = -1, int levelMin = -1, Element[] elements = null, bool showLocked = true, bool sortDescending = true, bool? canBeUsedInCombat = null, bool? mobaCompatible = null, int exceptionId = -1, bool? sortAvailable = null, bool? awakened = null, bool? hasBeenObtained = null, CharClass? role = null, bool sortElement = true, bool sortFamily = true, bool showHidden = true, bool? onlyMaxLevel = null)
		{
		}
	}
}
