/*
 * Holds the visibility-set settings of a scene and drives the loading of its file into the world's
 * visibility manager. The file name can be assigned only once. That first assignment also creates
 * Data from an array holding only this module, and then raises FileNameChanged. OnCreate and
 * OnDestroy start and stop the manager's database, and GameApplication_DataChanged stops, rebinds
 * or restarts it when the application's data switches to or away from this module's Data. The
 * remaining properties are write-only settings, which SetFastValue can also reach by integer
 * token.
 */
using Ixtarex.Util;
using System.ComponentModel;
using Ixtarex.Templates;
using System;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [Component("Visibility/Module", false), KeepInHeadlessMode(false)]
    public partial class VisibleSetModule : Component, IBakeable, IFastAccess
    {
        /// <summary>
        /// Stored negated: each Enabled setter writes the inverse, so all three start out enabled.
        /// </summary>
        private bool disableVisibilityGeometry = false;
        private bool disableVisibilityCharacters = false;
        private bool disableVisibilityDynamics = false;
        private float characterHeight = 1.7f;
        private float characterRadius = 0.1f; //10cm
        private float characterCellSize = 2;
        private float dynamicsCellSize = 4;
        private float dynamicCellHeight = 1;

        private bool useBaseFileName;
        private Action fileNameChanged;
        /// <summary>
        /// OnCreate sets it and OnDestroy clears it. It gates restarting on a data change and
        /// stopping on destroy.
        /// </summary>
        private bool created = false;
        private string fileName;

        /// <summary>
        /// The first name the module is given: the set of that file is the module's own data.
        /// </summary>
        private string InitFileName
        {
            set
            {
                fileName = value;
                // Data is created once, together with the first name, from an array that holds
                // only this module.
                Data = new ResearchData(System.Collections.Immutable.ImmutableArray.Create(this), null);
            }
        }

        /// <summary>
        /// The data of the set the module works on; null until the module has a file.
        /// </summary>
        public ResearchData Data { get; private set; }

        /// <summary>
        /// The data the module researches: its set's.
        /// </summary>
        private ResearchData ResearchData
        {
            get { return Data; }
        }

        /// <summary>
        /// A base file name was found for the module's set.
        /// </summary>
        private bool foundBaseFileName
        {
            get { return BaseFileName != null; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public VisibleSetModule()
        {
        }

        [FileName("Pvs Module", "*.pvs", MustExist = false)]
        public string FileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return fileName; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning while fileName is null goes through InitFileName. Assigning null
                // leaves fileName null, so a later name is still accepted. Any other reassignment
                // throws before the event is raised.
                if (fileName == null)
                    InitFileName = value;
                else
                    throw new Exception("Cannot assign filename on an already initialized pvs module.");
                UpdateFileName();
            }
        }

        public virtual string ResolvedFileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return fileName; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reload()
        {
            // Uses the application's manager, not the world's. Unloading first makes the file be
            // read afresh.
            Ixtarex.Engine.GameApplication.Instance.PvsManager.UnloadDatabase();
            Ixtarex.Engine.GameApplication.Instance.PvsManager.LoadDatabase(ResolvedFileName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void GameApplication_DataChanged(object sender, GameApplication.DataChangedEventArgs e)
        {
            // When the old and the new data are both this module's, the database is stopped and
            // the roots are rebound but not restarted, because the third test then fails.
            if (e.OldData == ResearchData)
            {
                UnbindCullable();
            }

            if (e.NewData == ResearchData)
            {
                BindCullable();
            }

            // Any switch that did not come from this module's data restarts the database, but only
            // once OnCreate has run.
            if (e.OldData != ResearchData)
            {
                if (created)
                    Start();
            }
        }

        /// <summary>
        /// The scene's roots are bound to the world's visibility manager, which culls what they
        /// hold by the set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void BindCullable()
        {
            // Without a world or a manager, nothing is bound.
            if (World != null && World.VisibilityManager != null)
                World.VisibilityManager.BindSceneColladaRoots();
        }

        /// <summary>
        /// The set goes from the world's visibility manager, which culls nothing by it any more.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UnbindCullable()
        {
            Stop();
        }

        /// <summary>
        /// The module's set is loaded into the world's visibility manager.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Start()
        {
            // Loads the resolved name, which by default is the stored file name.
            if (World.VisibilityManager != null)
                World.VisibilityManager.LoadDatabase(ResolvedFileName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Stop()
        {
            if (World != null && World.VisibilityManager != null)
                World.VisibilityManager.UnloadDatabase();
        }

        /// <summary>
        /// The file name changed: those who follow it are told.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void UpdateFileName()
        {
            fileNameChanged?.Invoke();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            created = true;
            // Without Data there is no file to load yet, so the manager is left alone.
            if (ResearchData != null)
                Start();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            // Only a module that was created stops the database. Destroying one that was never
            // created leaves the manager's database as it is.
            if (created)
                Stop();
            created = false;
        }

        /// <summary>
        /// Returns the file name of the first contributing entry. It returns null when Data is
        /// missing, when the array is default or empty (a check that guards index 0), or when that
        /// first entry is this very module, compared by reference.
        /// </summary>
        public string ContributionFileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
#pragma warning disable CS0252 // Possible unintended reference comparison; left hand side needs cast
            get { return Data != null && !Data.ContributingData.IsDefaultOrEmpty && Data.ContributingData[0] != this ? Data.ContributingData[0].FileName : null; }
#pragma warning restore CS0252 // Possible unintended reference comparison; left hand side needs cast
        }

        public string BaseFileName
        {
            // Null unless Data exists and its base data is a string.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Data?.BaseData as string; }
        }

        public bool GeometryEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { disableVisibilityGeometry = !value; }
        }

        public bool CharactersEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { disableVisibilityCharacters = !value; }
        }

        public bool DynamicsEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { disableVisibilityDynamics = !value; }
        }

        public float CharacterHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { characterHeight = value; }
        }

        public float CharacterRadius
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { characterRadius = value; }
        }

        public float CharacterCellSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { characterCellSize = value; }
        }

        public float DynamicCellSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { dynamicsCellSize = value; }
        }

        public float DynamicCellHeight
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { dynamicCellHeight = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Bake()
        {
        }

        public bool UseBaseFileName
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Assigning before BaseFileName exists throws. After a successful set, subscribers
                // are told of a file name change.
                if (foundBaseFileName == false)
                    throw new ApplicationException("useBaseFileName must be assigned only after reader assigns baseFileName (should be ok if done within the OnPropertyReadComplete event handler)");

                useBaseFileName = value;
                UpdateFileName();
            }
        }

        public virtual bool IsDirty
        {
            // Always false at this level. Derived modules may override it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return false; }
        }

        public event Action FileNameChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                fileNameChanged += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                fileNameChanged -= value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Each token sets one property, with value unboxed to bool or float. A value of the
            // wrong type makes the cast throw, and unknown tokens are ignored.
            switch (token)
            {
                case -332527501: {GeometryEnabled = (bool)value; break;}
                case 168370700: {CharactersEnabled = (bool)value; break;}
                case -1442569314: {DynamicsEnabled = (bool)value; break;}
                case -1731737272: {CharacterHeight = (float)value; break;}
                case 496049914: {CharacterRadius = (float)value; break;}
                case -1440761343: {CharacterCellSize = (float)value; break;}
                case -352140010: {DynamicCellSize = (float)value; break;}
                case 1610937663: {DynamicCellHeight = (float)value; break;}
            }
        }
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
    }
}
