using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using System;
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

        CRMComponent crmComponent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]set{}
		}
        
		/// <summary>
		/// An event handler added twice runs twice, so each RegisterCrm needs a matching
		/// UnregisterCrm before registering again.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void UnregisterCrm(CRMComponent crmComponent)
		{
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		void RegisterCrm(CRMComponent crmComponent)
		{
		}
        
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Load(string databasePath, World world, bool keepDatabase = true)
		{
			Init(databasePath, keepDatabase, world);
			SetLoadTask(world, () => LoadDatabase(cancellationTokenSource.Token));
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
		async void Authentication_OpenSessionSucceded(AuthenticationComponent sender, Session session)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CrmComponent_CrmDataSet(object sender, CRMComponent.CrmDataSetArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void CrmComponent_Uninitialized(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void DatabaseTablesLoaded(object sender, EventArgs e)
		{
			// The handlers run on the world's thread, between its frames.
			if (world != null && world.Context != null)
				world.Context.Post(_ => TablesChanged?.Invoke(_database), null);
			else
				TablesChanged?.Invoke(_database);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			cancellationTokenSource?.Cancel();
			if (_database != null)
			{
				_database.TablesLoaded -= DatabaseTablesLoaded;
				if (!keepDatabase)
					Database.UnloadDatabase(_database);
			}
		}
	}
}
