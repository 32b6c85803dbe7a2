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
		private global::Game.Util.DatabaseLoader guildWarDatabaseLoader = new global::Game.Util.DatabaseLoader("Data/Database_GuildWarLevels.tab", EventNames.eEVENT_DB_GuildWarDatabaseTablesChanged);

		protected override void OnCreate()
		{
			// Installs the table-change handler only once the network state reports the data
			// tables ready, so nothing is read from an unloaded table.
			Game._context.NetworkStateChangedListener.Add(delegate(object sender, NetworkStateChangedEventArgs args)
			{
				if (args.Current.DataTablesReady)
				{
					this.guildWarDatabaseLoader.InstallDatabaseChangedHandler(null, new EventDatabaseTablesChanged(this.GuildWarDatabaseTablesChanged));
				}
			});
		}

		protected override void OnDestroy()
		{
			Game._context.NetworkStateChangedListener.Remove(delegate(object sender, NetworkStateChangedEventArgs args)
			{
				if (args.Current.DataTablesReady)
				{
					this.guildWarDatabaseLoader.RemoveDatabaseChangedHandler(null, new EventDatabaseTablesChanged(this.GuildWarDatabaseTablesChanged));
				}
			});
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
			GuardianComponent component = Game.Instance.GameplayEntityManager.GetComponent<GuardianComponent>();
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
}
