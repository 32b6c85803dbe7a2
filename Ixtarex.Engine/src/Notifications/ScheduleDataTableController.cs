using Ixtarex.OnlinePlatform;
using System;


namespace Ixtarex.Engine.Notifications {
	/// <summary>
	/// Generic class that handles the Databases tables necessary for scheduling notifications and updating notification rulesets when they change.
	/// </summary>
	/// <typeparam name="TNotifTableItem"></typeparam>
	
	public class ScheduleDataTableController<TNotifTableItem> : IDisposable where TNotifTableItem : ScheduleDataTableItem {

		/// <summary>
		/// sender is untyped and must be cast by handlers.
		/// </summary>
		public delegate void OnRefreshedDelegate(object sender);

		/// <summary>
		/// Event invoked when the table is refreshed.
		/// <para>
		/// Warning: Make sure to call <see cref="Dispose"/> when you're done with this to avoid leaking references.
		/// </para>
		/// </summary>

		public event OnRefreshedDelegate OnRefreshed;

		/// <summary>
		/// Current table
		/// </summary>

		public ScheduleDataTable<TNotifTableItem> Table { get; protected set; }

		/// <summary>
		/// Current db
		/// </summary>

		public Database Database { get; protected set; }

		/// <summary>
		/// Name of the table this controller currently points at.
		/// </summary>
		private string CurrentTableName;
		
		public ScheduleDataTableController() {
		}

		
		public void UnloadDatabase() {
		}

		
		public void LoadDatabase(Credential credential, string databasePath, string tableName) {
		}

		
		public void SetDatabase(Database db) {
		}

		
		private void PerUserDatabase_DatabaseLoaded(PerUserDatabase.DatabaseLoadedArgs obj) {
		}

		
		private void Database_TablesLoaded(object sender, EventArgs e) {
		}

		
		private void RefreshTable() {
		}

		
		public void RefreshRuleSet(RuleSet ruleSet)
		{
			RefreshRuleSet<ScheduleConfig>(ruleSet);
		}

		/// <summary>
		/// Refreshes an arbitrary rule set in the identical fashion as required for the engine ScheduleManager for testing purposes:
		/// Any notifications in the provided <paramref name="ruleSet"/> that is not in the <see cref="Table"/>
		/// will be removed, any notfications that isn't in the table will be added.
		/// 
		/// Any notification that is in both the ruleset and the table will be updated to match the rules defined in the table
		/// entry.
		/// </summary>
		/// <param name="ruleSet"></param>
		
		public void RefreshRuleSet<TConfig>(RuleSet<TConfig> ruleSet) where TConfig : ScheduleConfig
		{
			if (Table == null || ruleSet == null)
				return;
			foreach (var item in Table.Elements)
			{
				var cfg = ruleSet.ScheduleConfigs.ContainsKey(item.Id) ? ruleSet.ScheduleConfigs[item.Id] : (TConfig)Activator.CreateInstance(typeof(TConfig), item.Id, null);
				RefreshConfig(cfg, item);
				ruleSet.Set(cfg);
			}
		}

		
		private void RefreshConfig<TConfig>(TConfig cfg, TNotifTableItem item) where TConfig : ScheduleConfig
		{
			if (item.MenuRedirection != null)
				cfg.MenuRedirection = item.MenuRedirection;
			if (item.Delay.HasValue)
				cfg.Delay = item.Delay.Value;
			if (item.Timeout.HasValue)
				cfg.Timeout = item.Timeout.Value;
			if (item.LocalizedMessageId != null)
				cfg.LocalizedMessageId = item.LocalizedMessageId;
			if (item.IsMessageTimeAbsolute.HasValue)
				cfg.IsMessageTimeAbsolute = item.IsMessageTimeAbsolute.Value;
			cfg.Enabled = item.Enabled ?? true;
		}

		/// <summary>
		/// Reads the schedule table from its data (JSON) instead of a database.
		/// </summary>
		public void LoadTable(string data)
		{
			Table = new ScheduleDataTable<TNotifTableItem>();
			Table.LoadFromData(data);
			OnRefreshed?.Invoke(this);
		}

		
		public void Dispose()
		{
		}
	}

	
	/// <summary>
	/// Non-generic shorthand for controllers whose rows are plain ScheduleDataTableItem.
	/// </summary>
	public class ScheduleDataTableController : ScheduleDataTableController<ScheduleDataTableItem> {

		
		public ScheduleDataTableController() {
		}
	}
}
