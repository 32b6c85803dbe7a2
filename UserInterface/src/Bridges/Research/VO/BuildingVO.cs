/*
 * Holds a research building's view data for the UI: its id, type, levels, current level and the
 * stats it affects. The constructor copies these from a game building and starts the current level
 * at 0. The name and description are looked up in the localization through the name's string id,
 * which is set afterwards.
 */
using System;
using System.Collections.Generic;
using Game;
using UserInterface.Managers;

using Ixtarex.Engine.UI.Flash; 

namespace UserInterface.Bridges.Research.VO
{
	public class BuildingVO : VariableObject
	{
		string _id;
		BuildingType _type;
		List<BuildingLevel> _levels;
		int _level;

		string _nameStrId;
		string _lockingBuildingId;

		Game.PlayerStats.Type _playerStat;

		Game.Element _element;
		Game.Stats.Type _championStat;

		public string Id
		{
			private set
			{
				_id = value;
			}
			get
			{ 
				return _id;
			}
		}

		public Game.BuildingType Type
		{
			private set
			{
				_type = value;
			}
			get
			{ 
				return _type;
			}
		}


		public List<Game.BuildingLevel> Levels
		{
			private set
			{
				_levels = value;
			}
			get
			{ 
				return _levels;
			}
		}


		public int CurrentLevel
		{
			get
			{
				return _level;
			}
			set
			{
				_level = value;
			}
		}

		public string NameStrId
		{
			set
			{
				_nameStrId = value;
			}
		}

		/// <summary>
		/// The number of levels the building has; its last level is the highest.
		/// </summary>
		public int MaxLevel
		{
			get
			{
				// This needs Levels to be set, which the constructor does; with three levels in
				// the list, MaxLevel is 3.
				return _levels.Count;
			}
		}

		/// <summary>
		/// The localized name (NameStrId).
		/// </summary>
		public string Name
		{
			get
			{
				return LocalizationManager.GetString(_nameStrId);
			}
		}

		/// <summary>
		/// The localized description of the current level: the name's string id with "_DESC",
		/// given the current and the highest level.
		/// </summary>
		public string CurrentLevelDescription
		{
			get
			{
				// For a name id "X" at level 2 of 5, the string "X_DESC" gets 2 as {0} and 5 as
				// {1}.
				return string.Format(LocalizationManager.GetString(_nameStrId + "_DESC"), _level, MaxLevel);
			}
		}

		public string LockingBuildingId
		{
			set
			{
				_lockingBuildingId = value;
			}
		}

		public Game.PlayerStats.Type PlayerStat
		{
			private set
			{
				_playerStat = value;
			}
			get
			{
				return _playerStat;
			}
		}


		public Game.Element Element
		{
			private set
			{
				_element = value;
			}
			get
			{ 
				return _element;
			}
		}

		public Game.Stats.Type ChampionStat
		{
			private set
			{
				_championStat = value;
			}
			get
			{ 
				return _championStat;
			}
		}
		
		
		public BuildingVO (Game.Building instance)
		{
			_id = instance.Id;
			_type = instance.Type;

			this.Levels = instance.Levels;
			// A new building view starts at level 0 until CurrentLevel is set through its public
			// setter.
			this.CurrentLevel = 0;
			
			_playerStat = instance.PlayerStat;
			_championStat = instance.ChampStat;
		}
	}
}
