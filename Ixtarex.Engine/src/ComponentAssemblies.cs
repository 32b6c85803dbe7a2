/*
 * Reads a list of game assemblies from a configuration file, loads them by name and gathers the
 * concrete component types they export. InitGameAssemblies must run first: it fills AssemblyInfos,
 * which ReloadGameAssembly walks to load each assembly, record it in gameAssemblies and
 * cachedAssemblies, and create its entry class. In editor play mode the GameAssemblies getter
 * starts that reload on its first read. Assemblies and ComponentTypes read through that getter,
 * and GetTypesFromAssembly looks back into AssemblyInfos for each assembly's default namespace.
 * Each reload is bracketed by the Loading event before it and the GameAssemblyReloaded and Loaded
 * events after it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Diagnostics;
using System.IO.Compression;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    public static partial class ComponentAssemblies
    {
        readonly static string AnyCpu = "Any CPU";

        //--------------------------------------------------------------------------------
        #region Game Assemblies
        //--------------------------------------------------------------------------------

        static List<GameAssemblyInfo> AssemblyInfos = new List<GameAssemblyInfo>();
        /// <summary>
        /// Loaded assemblies in the order of AssemblyInfos. A reload empties and refills this same
        /// list object, so callers holding the list returned by GameAssemblies see the new
        /// contents.
        /// </summary>
        static List<Assembly> gameAssemblies = new List<Assembly>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitGameAssemblies(string configFile)
        {
            GameAssemblyConfig c = GameAssemblyConfig.Load(configFile);

            // Entries are appended and never replaced, so a second call lists every assembly twice
            // and the next reload adds each one to gameAssemblies twice.
            foreach (var info in c.Assemblies)
                AssemblyInfos.Add(new GameAssemblyInfo(info.DllName, info.CsProjPath, info.CsFolder, info.DefaultNamespace, info.BuildPlatform, info.DoNotRecompile));
        }

        public static List<Assembly> GameAssemblies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Outside editor play mode the list is returned as it is, so it stays empty until
                // ReloadGameAssembly is called directly.
                if (EngineInfo.InEditorPlayMode)
                {
                    // An empty list stands for "not loaded yet". With a configuration that names
                    // no assemblies it stays empty, so every read starts a reload again and fires
                    // the reload events again.
                    if (gameAssemblies.Count == 0)
                        ReloadGameAssembly();
                }
                return gameAssemblies;
            }
        }

        public static List<GameAssemblyInfo> GameAssembliesInfo
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return AssemblyInfos; }
        }

        #endregion

        //--------------------------------------------------------------------------------
        #region Misc proj / assembly stuffs
        //--------------------------------------------------------------------------------

        static EventHandler<string> _loading;
        static EventHandler<string> _loaded;
        /// <summary>
        /// Keyed by AssemblyName, for example "Game" for "Game.dll". Unlike gameAssemblies it is
        /// never cleared, so each key keeps the assembly from the latest reload;
        /// GameAssemblyInfo.Assembly reads it.
        /// </summary>
        static Dictionary<string, Assembly> cachedAssemblies = new Dictionary<string, Assembly>();

        /// <summary>
        /// Raised with an empty string before a reload clears anything.
        /// </summary>
        public static event EventHandler<string> Loading
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { _loading = (EventHandler<string>)Delegate.Combine(_loading, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { _loading = (EventHandler<string>)Delegate.Remove(_loading, value); }
        }

        public static event EventHandler<string> Loaded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { _loaded = (EventHandler<string>)Delegate.Combine(_loaded, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { _loaded = (EventHandler<string>)Delegate.Remove(_loaded, value); }
        }

        /// <summary>
        /// Lazy iteration. The GameAssemblies getter, and any reload it starts, runs on the first
        /// MoveNext and not when the property is read.
        /// </summary>
        public static IEnumerable<Assembly> Assemblies
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                foreach (Assembly assembly in GameAssemblies)
                    yield return assembly;
            }
        }

        public static IEnumerable<Type> ComponentTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                const string ENGINE_COMPONENTS = "Ixtarex.Engine.Components";

                // A type is kept when it is in the engine components namespace or the assembly's
                // configured namespace, derives from Component, is not abstract, and carries no
                // ObsoleteAttribute declared on the type itself (inherited attributes are not
                // checked).
                var exportedTypes = Assemblies.
                            Where(a => a != null).
                            SelectMany(a => GetTypesFromAssembly(ENGINE_COMPONENTS, a)).
                            Where(t => typeof(Component).IsAssignableFrom(t) &&
                                !t.IsAbstract &&
                                !t.GetCustomAttributes(typeof(ObsoleteAttribute), false).Any());

                // ToArray runs the reflection once per read of the property, so later enumerations
                // of the result do not repeat it.
                return exportedTypes.ToArray();
            }
        }

        /// <summary>
        /// The game assemblies are project references of the program, so they sit beside it and
        /// load by name.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Assembly LoadProjAssembly(GameAssemblyInfo info)
        {
            // The name comes from AssemblyName, so DllName "Game.dll" loads the assembly named
            // "Game"; Assembly.Load throws when no such assembly can be found.
            return Assembly.Load(new AssemblyName(info.AssemblyName));
        }

        /// <summary>
        /// The exported types of the assembly in the namespace, or in the default namespace the
        /// configuration gives the assembly (the game's own components), sub-namespaces included.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static IEnumerable<Type> GetTypesFromAssembly(string ns, Assembly assembly)
        {
            // The first configuration entry with the same simple name supplies the namespace. When
            // none matches, the value is null and only ns is tested.
            string defaultNamespace = AssemblyInfos.FirstOrDefault(info => info.AssemblyName == assembly.GetName().Name)?.DefaultNamespace;
            // The appended dot limits matches to whole namespace segments. With ns
            // "Ixtarex.Engine.Components", "Ixtarex.Engine.Components.AI" matches but
            // "Ixtarex.Engine.ComponentsX" does not; types in the global namespace (null) never
            // match.
            Func<string, bool> inNamespace = n => n != null && ((n == ns || n.StartsWith(ns + ".")) ||
                (defaultNamespace != null && (n == defaultNamespace || n.StartsWith(defaultNamespace + "."))));
            return assembly.GetExportedTypes().Where(t => inNamespace(t.Namespace));
        }

        #endregion

        //--------------------------------------------------------------------------------
        #region Hot Reloading
        //--------------------------------------------------------------------------------

        static EventHandler _reloaded;
        /// <summary>
        /// Keyed by Type, so entries from an earlier load are dropped at each reload.
        /// </summary>
        static ConcurrentDictionary<Type, CreateTypeSettings> createSettingsDict = new ConcurrentDictionary<Type, CreateTypeSettings>();

        public static event EventHandler GameAssemblyReloaded
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { _reloaded = (EventHandler)Delegate.Combine(_reloaded, value); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { _reloaded = (EventHandler)Delegate.Remove(_reloaded, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReloadGameAssembly()
        {
            _loading?.Invoke(typeof(ComponentAssemblies), "");
            // Cleared before the reload so that no entry keyed by a type from the previous load
            // remains.
            createSettingsDict.Clear();

            gameAssemblies.Clear();
            foreach (var assemblyInfo in AssemblyInfos)
            {
                string assemblyName = assemblyInfo.AssemblyName;

                Assembly assembly = LoadProjAssembly(assemblyInfo);
                gameAssemblies.Add(assembly);
                // Overwrites the entry for the same name, so GameAssemblyInfo.Assembly returns the
                // newest load.
                cachedAssemblies[assemblyName] = assembly;

                // A game assembly's entry class (GameDll in its default namespace), when it has
                // one, is created once the assembly is loaded.
                Type entry = assembly?.GetType(assemblyInfo.DefaultNamespace + ".GameDll");
                // With DefaultNamespace "MyGame" the lookup is "MyGame.GameDll". Activator needs a
                // public parameterless constructor, and the created instance is not stored.
                if (entry != null)
                    Activator.CreateInstance(entry);
            }

            // GameAssemblyReloaded fires before Loaded. Handlers of both run after every
            // configured assembly has been loaded and its entry class created.
            _reloaded?.Invoke(typeof(ComponentAssemblies), EventArgs.Empty);
            _loaded?.Invoke(typeof(ComponentAssemblies), "");
        }

        #endregion

        //--------------------------------------------------------------------------------
        #region Maintaining registered components
        //--------------------------------------------------------------------------------

        static List<Component> allComponents = new List<Component>();

        /// <summary>
        /// Because of the Conditional attribute, calls are compiled out unless ENGINE_EDITABLE is
        /// defined where the caller is built, and the list then stays empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("ENGINE_EDITABLE")]
        internal static void RegisterComponent(Component component)
        {
            allComponents.Add(component);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Conditional("ENGINE_EDITABLE")]
        internal static void UnregisterComponent(Component component)
        {
            // List.Remove drops only the first match, so a component registered twice needs two
            // calls.
            allComponents.Remove(component);
        }

        #endregion

        //--------------------------------------------------------------------------------
        #region GameAssemblyInfo class and thin wrapper around game assembly config file
        //--------------------------------------------------------------------------------

        public class GameAssemblyInfo
        {
            /// <summary>
            /// Values are stored as given, with no checks; a null or wrong DllName first fails when
            /// Assembly.Load runs during a reload.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public GameAssemblyInfo(string dllName, string csprojPath, string csFolder, string defaultNamespace, string buildPlatform, bool doNotRecompile)
            {
                this.DllName = dllName;
                this.CsProjPath = csprojPath;
                this.CsFolder = csFolder;
                this.DoNotRecompile = doNotRecompile;
                this.BuildPlatform = buildPlatform;
                this.DefaultNamespace = defaultNamespace;
            }







            public string DllName { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
            /// <summary>
            /// Drops the folder and the extension, for example "bin/Game.dll" gives "Game". The
            /// result is both the name passed to Assembly.Load and the key into cachedAssemblies.
            /// </summary>
            public string AssemblyName
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return Path.GetFileNameWithoutExtension(DllName); }
            }
            public string CsProjPath { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
            public string CsFolder { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
            public bool DoNotRecompile { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
            public string BuildPlatform { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }
            public string DefaultNamespace { [MethodImpl(MethodImplOptions.NoInlining)] private set; [MethodImpl(MethodImplOptions.NoInlining)] get; }

            /// <summary>
            /// The assembly loaded for this entry; null before the first load.
            /// </summary>
            public Assembly Assembly
            {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    Assembly assembly;
                    return cachedAssemblies.TryGetValue(AssemblyName, out assembly) ? assembly : null;
                }
            }

        }

        #endregion

        #region Type categories based on configured route

        /// <summary>Settings instructure which types should not be created / included for a run target - should be stripped away</summary>
        class CreateTypeSettings
        {
            bool keepInHeadless;
            bool removeBecauseOfEditorOnly;

            public bool KeepInHeadless { [MethodImpl(MethodImplOptions.NoInlining)] set { keepInHeadless = value; } }
            public bool RemoveBecauseOfEditorOnly { [MethodImpl(MethodImplOptions.NoInlining)] set { removeBecauseOfEditorOnly = value; } }
        }

        #endregion
    }




}
