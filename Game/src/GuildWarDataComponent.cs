using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	/// <summary>
	/// Builds the guild-war level list and the per-guardian skill and upgrade-cost tables from the
	/// guild-war data table each time that table changes.
	/// </summary>
	public class GuildWarDataComponent : Ixtarex.Engine.Component, IFastAccess
	{
		public List<LevelData> GuildWarList
		{
			get { return this._guildWarList; }
		}

		public Ixtarex.Engine.Database Database
		{
			get
			{
				return this.guildWarDatabaseLoader.Database;
			}
		}

		public SkillData[][] GuardianSkills
		{
			get { return this._guardianSkills; }
		}

		public SkillComponent.SkillHudPositionId[] GuardianSkillsHudPositionPerRow
		{
			get { return this._guardianSkillsHudPositionPerRow; }
		}

		public CurrencyCost[][] GuardianUpgradeCost
		{
			get { return this._guardianUpgradeCost; }
		}

		private List<LevelData> _guildWarList;
		private SkillData[][] _guardianSkills;
		private SkillComponent.SkillHudPositionId[] _guardianSkillsHudPositionPerRow;
		private CurrencyCost[][] _guardianUpgradeCost;

		/// <summary>
		/// Loads the guild-war table and raises the named event when its tables change.
		/// </summary>
		private global::Game.Util.DatabaseLoader guildWarDatabaseLoader = new global::Game.Util.DatabaseLoader();

		protected override void OnCreate()
		{
			// The loader raises its table change once the tables are loaded, so nothing is read
			// from an unloaded table.
			this.guildWarDatabaseLoader.TablesChanged += this.GuildWarDatabaseTablesChanged;
			this.guildWarDatabaseLoader.Load("Data/Database_GuildWarLevels.tab", World);
		}

		protected override void OnDestroy()
		{
			this.guildWarDatabaseLoader.TablesChanged -= this.GuildWarDatabaseTablesChanged;
			this.guildWarDatabaseLoader.Dispose();
		}

		/// <summary>
		/// Rebuilds every cached list and array from scratch, so a table reload replaces rather
		/// than appends to earlier data.
		/// </summary>
		private void GuildWarDatabaseTablesChanged(Ixtarex.Engine.Database database)
		{
			this._guildWarList = new List<LevelData>();
			for (int i = 1; i <= 1; i++)
			{
				bool isTutorial = false;
				// Gives "MAP_NAME_1_GUILD_0_CHAPTER_"; appending 1 gives the key read for the map
				// name.
				string settingName = string.Concat(new object[]
				{
					"MAP_NAME_",
					i,
					"_GUILD_",
					0,
					"_CHAPTER_"
				});
				string mapName = this.Database.GetString(settingName + 1, 0);
				List<List<LevelData>> firstLists = new List<List<LevelData>>();
				List<List<LevelData>> secondLists = new List<List<LevelData>>();
				// Adds nodes 1 to 3, each named from the map name, for example mapName +
				// "_NODE_2".
				for (int j = 1; j <= 3; j++)
				{
					this.GuildWarList.Add(new LevelData(i, GuildWarLevelType.WAR, 0, j, mapName + "_NODE_" + j, string.Empty, j, settingName, isTutorial, i, j, 1L, 0L, firstLists, secondLists));
				}
			}
			GuardianComponent component = World.Root.GetComponent<GuardianComponent>(true);
			// Both arrays hold one row per active guardian, indexed the same as ActiveGuardians.
			this._guardianSkills = new SkillData[component.ActiveGuardians.Length][];
			this._guardianUpgradeCost = new CurrencyCost[component.ActiveGuardians.Length][];
			for (int k = 0; k < component.ActiveGuardians.Length; k++)
			{
				for (int l = GuardianComponent.MIN_LEVEL; l <= component.__GetMaxLevelForGuardian(component.ActiveGuardians[k], true); l++)
				{
					// Row key such as "{Name}_LVL_3" for guardian level 3.
					string key = string.Format("{0}_LVL_{1}", component.ActiveGuardians[k].Name, l);
					if (component.ActiveGuardians[k].SkillId != null)
					{
						GuardianComponent.__AssignUpgradeCostForGuardianLevel(ref this._guardianUpgradeCost, k, this.guildWarDatabaseLoader.Database, key);
					}
					if (component.ActiveGuardians[k].GuardianSkills != null && component.ActiveGuardians[k].GuardianSkills.Length > 0)
					{
						// Skill rows are zero-based, so level l fills row l - 1.
						GuardianComponent.__AssignSkillsForGuardianLevel(k, component.ActiveGuardians[k].GuardianSkills, ref this._guardianSkillsHudPositionPerRow, ref this._guardianSkills, l - 1, this.guildWarDatabaseLoader.Database, key);
					}
				}
			}
		}

		#region Fast access map generated types

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		public GuildWarDataComponent()
		{
		}

		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap = new System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int>(new Ixtarex.Aspects.FastTokenKeyComparer());

		#endregion
	}

	/// <summary>
	/// The guild war's guardians: the active ones (template-set) and how a guardian's level reads
	/// its upgrade cost and skills from the guild-war table's row keyed "{Name}_LVL_{level}".
	/// </summary>
	[Component("Guild War/Guardians")]
	public class GuardianComponent : Ixtarex.Engine.Component
	{
		/// <summary>
		/// A guardian's first level.
		/// </summary>
		public const int MIN_LEVEL = 1;

		/// <summary>
		/// One guardian: its name (the key of its rows), its own skill and the skills its levels
		/// give, and its highest level.
		/// </summary>
		public class Guardian
		{
			public string Name { get; set; }
			public string SkillId { get; set; }
			public string[] GuardianSkills { get; set; }
			public int MaxLevel { get; set; }
		}

		/// <summary>
		/// The guardians of the guild war, in their order.
		/// </summary>
		public Guardian[] ActiveGuardians { get; set; } = new Guardian[0];

		/// <summary>
		/// The guardian's highest level; with atLeastFirst, never below MIN_LEVEL.
		/// </summary>
		public int __GetMaxLevelForGuardian(Guardian guardian, bool atLeastFirst)
		{
			int max = guardian == null ? 0 : guardian.MaxLevel;
			return atLeastFirst ? System.Math.Max(max, MIN_LEVEL) : max;
		}

		/// <summary>
		/// The values of the row keyed key, in order, up to the first missing one.
		/// </summary>
		static List<string> RowValues(Ixtarex.Engine.Database database, string key)
		{
			List<string> values = new List<string>();
			string value;
			while (database != null && (value = database.GetString(key, values.Count)) != null)
			{
				values.Add(value);
			}
			return values;
		}

		/// <summary>
		/// Adds the upgrade cost of the level keyed key to the guardian's costs (row index): each
		/// "Id:Amount" value of the row.
		/// </summary>
		public static void __AssignUpgradeCostForGuardianLevel(ref CurrencyCost[][] upgradeCost, int index, Ixtarex.Engine.Database database, string key)
		{
			List<CurrencyCost> costs = new List<CurrencyCost>(upgradeCost[index] ?? new CurrencyCost[0]);
			foreach (string value in RowValues(database, key))
			{
				if (value.Contains(":"))
				{
					costs.Add(CurrencyCost.Parse(value));
				}
			}
			upgradeCost[index] = costs.ToArray();
		}

		/// <summary>
		/// The skill the level keyed key gives the guardian (index): the first of its skills that
		/// the row names, put at the level's row with its place among the guardian's skills as the
		/// row's HUD position.
		/// </summary>
		public static void __AssignSkillsForGuardianLevel(int index, string[] guardianSkills, ref SkillComponent.SkillHudPositionId[] hudPositionPerRow, ref SkillData[][] skills, int row, Ixtarex.Engine.Database database, string key)
		{
			List<string> values = RowValues(database, key);
			int skill = Array.FindIndex(guardianSkills, s => values.Contains(s));
			if (skill < 0)
			{
				return;
			}
			SkillData data;
			if (GameDatabase.Instance == null || GameDatabase.Instance.Skills == null || !GameDatabase.Instance.Skills.TryGetValue(guardianSkills[skill], out data))
			{
				return;
			}
			if (skills[index] == null || skills[index].Length <= row)
			{
				Array.Resize(ref skills[index], row + 1);
			}
			skills[index][row] = data;
			if (hudPositionPerRow == null || hudPositionPerRow.Length <= row)
			{
				Array.Resize(ref hudPositionPerRow, row + 1);
			}
			hudPositionPerRow[row] = (SkillComponent.SkillHudPositionId)skill;
		}
	}
}
