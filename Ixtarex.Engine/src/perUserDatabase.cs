/*
 * Keeps per-user databases in their own ConcurrentDictionary, keyed by the data path, '|' and the
 * credential's hash code, apart from the shared databases in Database. LoadDatabase builds and
 * reads a Database on the first use of a key, and raises DatabaseLoaded on every call.
 * UnloadDatabases removes and empties a credential's databases, then raises
 * UserDatabasesUnloadedEvent. The second class holds a native handle set through InitSelf and
 * passes pointers to native code through NativePtr.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.OnlinePlatform;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Holds databases keyed by strings that end in '|' and a credential's hash code.
    /// </summary>
    public static class PerUserDatabase
    {
        public class DatabaseLoadedArgs
        {
            public Database Database { get; }

            public DatabaseLoadedArgs(Database database, Credential userCredential)
            {
                Database = database;
            }
        }

		public static event Action<DatabaseLoadedArgs> DatabaseLoaded;

        public static event Action<Credential> UserDatabasesUnloadedEvent;


		static ConcurrentDictionary<string, Database> databases = new ConcurrentDictionary<string, Database>();

        /// <summary>
        /// Reads a data file's database for one user, apart from the shared one and from other
        /// users' (their CRM changes differ), and announces it.
        /// </summary>
        public static Database LoadDatabase(Credential credential, string databasePath)
        {
            // Example: path "items.txt" and a credential whose hash code is 42 give the key
            // "items.txt|42". The Database is built directly rather than through Database.Load, so
            // it never enters the shared dictionary. Its name is the path, so "file#Group" paths
            // work here too.
            Database database = databases.GetOrAdd(databasePath + "|" + credential.GetHashCode().ToString(), key =>
            {
                Database db = new Database(databasePath);
                db.LoadTables();
                return db;
            });
            // Raised on every call, including calls that find the key already cached.
            DatabaseLoaded?.Invoke(new DatabaseLoadedArgs(database, credential));
            return database;
        }

        public static void UnloadDatabases(Credential credential)
        {
            // A key matches when its text ends with '|' and the credential's GetHashCode() as a string.
            // ConcurrentDictionary allows removal while it is being enumerated.
            foreach(var conn in databases.Where(kvp => kvp.Key.EndsWith("|" + credential.GetHashCode().ToString())))
            {
                Database db;
                // db receives the removed value, which UnloadDatabase then empties by replacing
                // its Tables with an empty dictionary.
                databases.TryRemove(conn.Key, out db);
                UnloadDatabase(db);
            }

            UserDatabasesUnloadedEvent?.Invoke(credential);
        }

        public static void UnloadDatabase(Database db)
        {
            // A per-user database was never added to the shared dictionary, so the part of this
            // call that matters here is emptying its Tables.
            Database.UnloadDatabase(db);
        }
    }
    public class CrashlyticsStackTraceRef : IDisposable, INativeReference
    {
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
        static extern void CrashlyticsStackTraceRef_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr CrashlyticsStackTraceRef_Construct(IntPtr ptr);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr CrashlyticsStackTraceRef_GetNativePtr(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)][MethodImpl(MethodImplOptions.NoInlining)]
        static extern void CrashlyticsStackTraceRef_SetNativePtr(IntPtr self, IntPtr ptr);

        [TemplateIgnore(true)]
        private IntPtr self;
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)]get { return self; } }

        protected event Action Disposing;

        bool autoDestroy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        public CrashlyticsStackTraceRef(IntPtr ptr)
        {
        }

        bool disposed = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(IntPtr ptr)
        {
            // Passes the pointer to native code together with self, the handle that InitSelf
            // stored.
            CrashlyticsStackTraceRef_SetNativePtr(self, ptr);
        }
        public IntPtr NativePtr 
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set 
            {
                // Setting NativePtr goes through the virtual ConstructNative, so a subclass can
                // change how the pointer reaches native code.
                ConstructNative(value);
            }
        }


    }
}
