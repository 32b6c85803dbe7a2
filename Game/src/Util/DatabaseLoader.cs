using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Game.Util
{
    /// <summary>
    /// Disposable because it holds a CancellationTokenSource, which is itself IDisposable.
    /// </summary>
    public class DatabaseLoader : IDisposable
    {
        Database _database;

        CRMDatabaseChanger _currentChanger;
        Task m_LoadTask;

        CancellationTokenSource cancellationTokenSource;
        string databasePath;
        bool keepDatabase;
        World world;

        /// <summary>
        /// Handlers receive the database whose tables changed.
        /// </summary>
        public delegate void TablesChangedDelegate(Database database);
        public event TablesChangedDelegate TablesChanged;
        
        AuthenticationComponent authentication;

        /// <summary>
        /// The getter returns the backing field directly, and only the private setter writes it.
        /// </summary>
        public Database Database
		{
			get { return _database; }
			[MethodImpl(MethodImplOptions.NoInlining)]private set{ _database = value; }
		}

        CRMDatabaseChanger CurrentChanger
		{
			[MethodImpl(MethodImplOptions.NoInlining)]set{ _currentChanger = value; }
		}

        /// <summary>
        /// Same pattern as Database: a direct read and a private write.
        /// </summary>
        /// <summary>
        /// The rows of the database as last read through the loader, kept by its users.
        /// </summary>
        public System.Collections.Generic.IEnumerable<Database.Entry> RawData { get; set; }

        public Task LoadTask
		{
			get { return m_LoadTask; }
			[MethodImpl(MethodImplOptions.NoInlining)]private set{ m_LoadTask = value; }
		}

        public string DatabasePath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]get { return databasePath; }
		}

        CRMComponent _crmComponent;

        CRMComponent crmComponent
		{
			get { return _crmComponent; }
			[MethodImpl(MethodImplOptions.NoInlining)]set{ _crmComponent = value; }
		}
        
		/// <summary>
		/// An event handler added twice runs twice, so each RegisterCrm needs a matching
		/// UnregisterCrm before registering again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void UnregisterCrm(CRMComponent crmComponent)
		{
			crmComponent.CrmDataSet -= CrmComponent_CrmDataSet;
			crmComponent.Uninitialized -= CrmComponent_Uninitialized;
			if (this.crmComponent == crmComponent)
				this.crmComponent = null;
		}
        
		/// <summary>
		/// The CRM's data changes the tables: its current data now, each new data when it is set.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void RegisterCrm(CRMComponent crmComponent)
		{
			this.crmComponent = crmComponent;
			crmComponent.CrmDataSet += CrmComponent_CrmDataSet;
			crmComponent.Uninitialized += CrmComponent_Uninitialized;
			ApplyCrmChanges(crmComponent.CrmConfig);
		}

		/// <summary>
		/// The CRM's game parameters named after a table of the database are that table's changes
		/// (the engine's CRM table changes: the row and the values of its columns); the tables are read
		/// again with them, which raises TablesChanged.
		/// </summary>
		void ApplyCrmChanges(StandardCrm.Data data)
		{
			JObject parameters = data != null ? data.RawGameParameters : null;
			if (parameters == null || _database == null)
				return;
			CurrentChanger = new CRMDatabaseChanger(new JObject(parameters.Properties().Where(table => _database.Tables.ContainsKey(table.Name))));
			_database.ApplyChanges(_currentChanger);
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(string databasePath, World world, bool keepDatabase = true)
		{
			Init(databasePath, keepDatabase, world);
			SetLoadTask(world, () => LoadDatabase(cancellationTokenSource.Token));
			// The CRM of a session already open changes the tables once they are loaded.
			if (authentication != null && authentication.Session != null)
				Authentication_OpenSessionSucceeded(authentication, authentication.Session);
		}

		/// <summary>
		/// dependencyTask defaults to null, so a caller with no prior task can leave it out.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void SetLoadTask(World world, Action loadingAction, Task dependencyTask = null)
		{
			this.world = world;
			LoadTask = (dependencyTask ?? Task.CompletedTask).ContinueWith(_ => loadingAction(), cancellationTokenSource.Token, TaskContinuationOptions.None, TaskScheduler.Default);
		}

		/// <summary>
		/// A server parameter of the loaded tables: in the table named like the parameter, the second
		/// cell of the row whose first cell is the category; the default when there is none.
		/// </summary>
		public string GetServerParameterString(string name, string category, string defaultValue)
		{
			Database.Table table = Database == null ? null : Database.FindTable(name);
			int row = table == null ? -1 : Array.FindIndex(table.Rows, cells => cells != null && cells.Length > 1 && Convert.ToString(cells[0]) == category);
			return row < 0 ? defaultValue : Convert.ToString(table[row, 1], System.Globalization.CultureInfo.InvariantCulture);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void EnsureLoaded()
		{
			m_LoadTask?.Wait();
		}

		public bool IsLoadingFinished 
		{
			[MethodImpl(MethodImplOptions.NoInlining)]get { return m_LoadTask != null && m_LoadTask.IsCompleted; }
		}   

		[MethodImpl(MethodImplOptions.NoInlining)]
		void Init(string databasePath, bool keepDatabase, World world)
		{
			this.databasePath = databasePath;
			this.keepDatabase = keepDatabase;
			cancellationTokenSource = new CancellationTokenSource();

			// The CRM of the player's session changes the tables once the session is open. A world
			// with no login of its own (the game definition's) takes the login of the application's
			// world, once one is made.
			authentication = world != null ? world.Authentication ?? GameApplication.Instance?.World?.Authentication : null;
			if (authentication == null && world != null && GameApplication.Instance != null)
				GameApplication.Instance.WorldAdded += Application_WorldAdded;
			if (authentication != null && authentication.Session == null)
				authentication.OpenSessionSucceeded += Authentication_OpenSessionSucceeded;
		}

		void Application_WorldAdded(object sender, Ixtarex.Util.ItemEventArgs<World> e)
		{
			GameApplication.Instance.WorldAdded -= Application_WorldAdded;
			authentication = e.Item.Authentication;
			authentication.OpenSessionSucceeded += Authentication_OpenSessionSucceeded;
		}
        
		/// <summary>
		/// Cancellation is cooperative: the token only signals, and the work stops only where the
		/// token is checked.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void LoadDatabase(CancellationToken ct)
		{
			ct.ThrowIfCancellationRequested();
			Database = Database.Load(databasePath);
			_database.TablesLoaded += DatabaseTablesLoaded;
			DatabaseTablesLoaded(_database, EventArgs.Empty);
		}
        
		/// <summary>
		/// Declared async void, so the caller cannot await it. An exception thrown after its first
		/// await surfaces on the synchronization context instead of reaching the caller.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		async void Authentication_OpenSessionSucceeded(AuthenticationComponent sender, Session session)
		{
			sender.OpenSessionSucceeded -= Authentication_OpenSessionSucceeded;
			// The tables are loaded first, so the CRM's changes apply to them.
			if (m_LoadTask != null)
				await m_LoadTask;
			CRMComponent crm = world != null ? world.Root.GetComponent<CRMComponent>(true) : null;
			if (crm != null && crm != crmComponent)
				RegisterCrm(crm);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CrmComponent_CrmDataSet(object sender, CRMComponent.CrmDataSetArgs e)
		{
			ApplyCrmChanges(e.NewData);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CrmComponent_Uninitialized(object sender, EventArgs e)
		{
			UnregisterCrm((CRMComponent)sender);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DatabaseTablesLoaded(object sender, EventArgs e)
		{
			// The handlers run on the world's thread, between its frames; those of a world the
			// application doesn't list (the game definition's) run in the application's world.
			World target = world;
			if (target != null && GameApplication.Instance != null && !GameApplication.Instance.Worlds.Contains(target))
				target = GameApplication.Instance.World;
			// With no world yet, they run beside the load, not inside it: a handler waits for other
			// loaders (champions for combat, combat for champions), which must not hold this load.
			if (target != null && target.Context != null)
				target.Context.Post(_ => TablesChanged?.Invoke(_database), null);
			else
				Task.Run(() => TablesChanged?.Invoke(_database));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			cancellationTokenSource?.Cancel();
			if (authentication != null)
				authentication.OpenSessionSucceeded -= Authentication_OpenSessionSucceeded;
			if (GameApplication.Instance != null)
				GameApplication.Instance.WorldAdded -= Application_WorldAdded;
			if (crmComponent != null)
				UnregisterCrm(crmComponent);
			if (_database != null)
			{
				_database.TablesLoaded -= DatabaseTablesLoaded;
				if (!keepDatabase)
					Database.UnloadDatabase(_database);
			}
		}
	}
}
