/*
 * Runs the component's life cycle around baked nav mesh data. OnCreate makes the native object,
 * sets GlobalNavMesh and calls Initialize, which looks through this object's root, the world root
 * and both configuration objects for a BakedData component and copies its raw bytes into
 * savedData. When data was found, OnStart has Load rebuild the native mesh from those bytes and
 * then fills the "PrunedData" debug mesh. Bake goes the other way, storing the native mesh's
 * current save data into a BakedData on the root. The mesh getters gather walkable and blocking
 * meshes from the same objects.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public partial class NavMeshComponent
    {

        public float CharacterHeight {

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public float CharacterRadius {

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public float StepMaxHeight
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public float MaxSlope
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public bool ExpandNavMeshToLedges
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public bool UseTiles
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public int TileSize
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public bool PaintCheckers
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public int MaxEdgeLength
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        public float MaxSimplificationError
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {

            }
        }

        /// <summary>
        /// Becomes true in Initialize, unless a BakedData is found without data.
        /// </summary>
        public bool IsInitialized { [MethodImpl(MethodImplOptions.NoInlining)] get { return isInitialized; } }

        public bool HasBuildData { [MethodImpl(MethodImplOptions.NoInlining)] get { return hasBuildData; } }

        /// <summary>
        /// OnStart sets it to whether build data was found at start, and OnStop clears it.
        /// </summary>
        [TemplateIgnore(true)]
        public bool DirtyDataLoaded { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }
        /// <summary>
        /// Raised by Load only when the native build from saved data succeeds.
        /// </summary>
        public event System.EventHandler OnBakedNavMesh;


         /// <summary>
         /// Initialize sets this when it finds a BakedData with raw data. OnStart reads it through
         /// HasBuildData before calling Load.
         /// </summary>
         bool hasBuildData;
         /// <summary>
         /// True only while Initialize and Clear run inside Bake.
         /// </summary>
         bool quickBake = false;
         /// <summary>
         /// Set at the start of Initialize and cleared on each of its exits.
         /// </summary>
         bool isBuilding = false;
         /// <summary>
         /// Stays false after Initialize finds a BakedData whose data file or raw bytes are
         /// missing.
         /// </summary>
         bool isInitialized;


        /// <summary>
        /// The native GetCounts fills this through its address, so its three int fields must stay
        /// in this order.
        /// </summary>
        public struct CountInfo
        {
            public int GlobalPolyCount;
            public int LinkPolyCount;
            public int TriangleCount;
        }

        /// <summary>
        /// Clear resets this to zeros, together with the three arrays below.
        /// </summary>
        [TemplateIgnore(true)]
        public CountInfo Counters;

        [TemplateIgnore(true)]
        public int[] GlobalPolyTriangleOrLinks;

        [TemplateIgnore(true)]
        public int[] TrianglePolys;

        [TemplateIgnore(true)]
        public int[] LinkPolys;

        /// <summary>
        /// The component Initialize found, or the one SaveBakedData takes or creates on the root.
        /// It is null after Initialize finds nothing usable.
        /// </summary>
        BakedData bakedData = null;
        /// <summary>
        /// Raw bytes that Load hands to the native builder. It is null after Clear, or when no
        /// BakedData with data was found.
        /// </summary>
        byte[] savedData;

        /// <summary>
        /// The nav mesh configuration beside the nav mesh (on its object), if any.
        /// </summary>
        [TemplateIgnore(true)]
        public NavMeshConfigComponent ConfigComponent
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (NavMeshConfigComponent)GameObject.FindComponent(c => c is NavMeshConfigComponent); }
        }

        /// <summary>
        /// The nav mesh configuration that a level names for the nav mesh; its object, like the
        /// configuration's beside it, may hold the baked data.
        /// </summary>
        public NavMeshConfigComponent Config { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// InitFileNames sets both names from the object's name.
        /// </summary>
        string baseFileName;
        string bakedDataFilename;

        /// <summary>
        /// The nav mesh of the running world: the last one made, until it is destroyed.
        /// </summary>
        public static NavMeshComponent GlobalNavMesh { [MethodImpl(MethodImplOptions.NoInlining)] get; private set; }

        /// <summary>
        /// The native object is made in OnCreate, not here.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public NavMeshComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetNavMeshInfos()
        {
        }

        /// <summary>
        /// When true, GetNavMeshTileIdxPolyIdxTriangles reads the file under baseFileName instead
        /// of the versioned name.
        /// </summary>
        bool useBaseFileName = false;

        private const int NumApproxLinkSegments = 8;

        public bool UseBaseFileName
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                useBaseFileName = value;
            }
        }

        /// <summary>
        /// The base always reports false; subclasses can override it.
        /// </summary>
        public virtual bool IsDirty
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return false;
            }
        }

        /// <summary>
        /// Initialize refreshes bakedData from the scene, Clear drops the bytes it read, and
        /// SaveBakedData then writes whatever the native mesh currently holds. The native mesh must
        /// therefore already contain the mesh to keep. quickBake is true only around the first two
        /// steps.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Verb]
        public virtual void Bake()
        {
            SetNavMeshInfos();

            quickBake = true;
            Initialize();
            Clear();
            quickBake = false;
            SaveBakedData();
        }

        /// <summary>
        /// DirtyDataLoaded is captured before Load. The last line keeps hasBuildData only when
        /// data was found and no build is in progress.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            DirtyDataLoaded = HasBuildData;

            if (HasBuildData)
            {
                // Load must run first, because the pruned triangles are read from the native mesh
                // it builds.
                Load();
                InitializePrunedDataMesh();
                
 
            }

            hasBuildData = hasBuildData && !isBuilding;
        }

        /// <summary>
        /// Makes the native nav mesh, becomes the world's nav mesh and looks for its baked data,
        /// which OnStart loads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            ConstructNative();
            // The last component created becomes global. An earlier one keeps working but is no
            // longer returned.
            GlobalNavMesh = this;
            Initialize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            // Clears the static only if it still points here, so destroying an older nav mesh does
            // not unset a newer one.
            if (GlobalNavMesh == this)
                GlobalNavMesh = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnEditorUpdate()
        {


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnPostUpdate()
        {


        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            // Destroys the native object when this component owns it and it still exists. The
            // disposed flag then keeps a later Dispose or the finalizer from destroying it again.
            CloseHandle();
            DirtyDataLoaded = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Initialize()
        {
            isBuilding = true;

            // Candidates are checked in this order: this object's root, the world root, the config
            // component's object, and the config's object. Null entries are skipped and the first
            // one with a BakedData wins. If the root is the world root, that object is simply
            // checked twice.
            BakedData existingBakedData = ((new GameObject[4] {this.GameObject.GetRoot(),
                World.Root,
                this.ConfigComponent != null ? this.ConfigComponent.GameObject : null,
                this.Config != null ? this.Config.GameObject: null}
                .Where(p => p != null && p.GetComponent<BakedData>() != null)
                .Select(p => p.GetComponent<BakedData>())).FirstOrDefault()
              );

            if (existingBakedData != null)
            {
                // A found component resets the read state and both flags before its data is
                // checked.
                Clear();

                isInitialized = false;
                hasBuildData = false;

                // Found but empty: bakedData is dropped and the method returns with isInitialized
                // false and savedData null, without calling NavMeshFiles_SecondPass.
                if (existingBakedData.Datafile == null || existingBakedData.Datafile.Raw == null)
                {
                    bakedData = null;
                    isBuilding = false;
                    return;
                }
                else
                {
                    bakedData = existingBakedData;
                }

            }
            else bakedData = null;


        
            // Reached when no BakedData was found, or when the one found has data.
            isInitialized = true;


            // isInitialized was just set, so this block runs on every path that gets here.
            // hasBuildData follows whether bakedData was kept.
            if (IsInitialized)
            {

                if (bakedData != null) hasBuildData = true;
                isBuilding = false;
            }

              // Copies the raw bytes now that bakedData is settled.
              NavMeshFiles_SecondPass();

        }

        /// <summary>
        /// Reads the baked nav mesh that Initialize found; Load builds the native one from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void NavMeshFiles_SecondPass()
        {
            savedData = bakedData != null ? bakedData.Datafile.Raw : null;
        }

        /// <summary>
        /// Builds the native nav mesh from the baked data (its tile cache with UseTiles). The
        /// rebuilt mesh holds none of the obstacles added before, so OnBakedNavMesh is raised.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private unsafe void Load()
        {
            bool built;
            // Pins the bytes during the native call. The last argument asks the native side to
            // swap byte order when this machine is big-endian.
            fixed (byte* data = savedData)
            {
                built = useTiles
                    ? NavMeshComponent_BuildFromSavedTileCacheData(self, (System.IntPtr)data, savedData.Length, !System.BitConverter.IsLittleEndian)
                    : NavMeshComponent_BuildFromSavedData(self, (System.IntPtr)data, savedData.Length, !System.BitConverter.IsLittleEndian);
            }
            // Subscribers hear only about a successful build.
            if (built && OnBakedNavMesh != null)
                OnBakedNavMesh(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Puts the triangles that pruning left of the loaded nav mesh in the mesh of the child
        /// object "PrunedData" (made the first time, hidden as the debug views start).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private unsafe void InitializePrunedDataMesh()
        {
            // Each triangle has three corners, so 5 pruned triangles give 15 Vector3s. With none,
            // the method returns before any child object is looked up or made.
            var triangles = new Vector3[GetPrunedTriangleCount() * 3];
            if (triangles.Length == 0)
                return;
            fixed (Vector3* data = triangles)
                GetPrunedTriangles((System.IntPtr)data);

            // Reuses an object named "PrunedData" when the lookup returns one. Otherwise it makes
            // a disabled child of this object with a MeshComponent. First throws
            // InvalidOperationException if the object found has no MeshComponent.
            GameObject prunedData = GameObject.Find("PrunedData") ?? new GameObject("PrunedData", new MeshComponent()) { Enabled = false, Parent = GameObject };
            // The colour components are red, green, blue and alpha, so the pruned triangles are
            // drawn half transparent.
            UpdateMeshWithTriangles(prunedData.Components.OfType<MeshComponent>().First(), triangles, new Color(0f, 0.5f, 1f, 0.5f));
        }

        /// <summary>
        /// Forgets the baked data read before and the content taken from it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Clear()
        {
            // Touches only managed state; the native mesh and bakedData are kept.
            savedData = null;
            Counters = new CountInfo();
            GlobalPolyTriangleOrLinks = null;
            TrianglePolys = null;
            LinkPolys = null;
        }

        /// <summary>
        /// Names the baked files after the object: the base name, and the name that carries the
        /// save version (the tiled one with UseTiles).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitFileNames()
        {
            baseFileName = GameObject.Name + ".navmesh";
            // For an object named Level1, this gives Level1.navmesh and, with saveVersion 9,
            // Level1.v9.navmesh. With useTiles and tiledSaveVersion 1 it gives Level1.t1.navmesh
            // instead.
            bakedDataFilename = GameObject.Name + (useTiles ? ".t" + tiledSaveVersion : ".v" + saveVersion) + ".navmesh";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SaveBakedData()
        {
         
            // If Initialize found no BakedData, one is taken from or added to this object's root.
            if (bakedData == null)
            {
                bakedData = GameObject.GetRoot().GetOrCreateComponent<BakedData>();
            }

            // The size comes from the native mesh as it is now, so the buffer holds exactly what
            // GetSaveData writes.
            var buffer = new byte[GetSaveDataSize()];

            InitFileNames();

            GetSaveData(buffer);
            // Stored under the versioned name, so the suffix changes whenever saveVersion,
            // tiledSaveVersion or useTiles changes.
            bakedData.SetData(bakedDataFilename, buffer, false);
            bakedData.HasBeenBaked(true);

     
        }

        /// <summary>
        /// Walkable meshes come first, then the blockers not already among them. ToArray fixes the
        /// result at the moment the getter runs.
        /// </summary>
        IEnumerable<MeshComponent> GetAllMeshes
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var walkableMeshComponents = GetWalkableMeshes;
                var nonWalkableMeshComponents = GetBlockerMeshes; 

                var nonWalkableComponent = from m in nonWalkableMeshComponents
                                           where !walkableMeshComponents.Contains(m)
                                           select m;

                return walkableMeshComponents.Concat(nonWalkableComponent).ToArray();
            }
        }

        /// <summary>
        /// Searches the scene root, the config component and the config (not this object's root)
        /// and takes the first LevelWalkableMesh. If none has one, FirstOrDefault yields null and
        /// the result is null.
        /// </summary>
        IEnumerable<MeshComponent> GetWalkableMeshes
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ((new GameObject[3] {World.Root,
                    this.ConfigComponent != null ? this.ConfigComponent.GameObject : null,
                    this.Config != null? this.Config.GameObject: null}
                  .Where(p => p != null && p.GetComponent<LevelWalkableMesh>() != null)
                  .Select(p => p.GetComponent<LevelWalkableMesh>())).FirstOrDefault())?.WalkableObjects;

                
            }
        }

        /// <summary>
        /// For each non-null context (the world root, both configuration objects, and this object's
        /// root), it adds three kinds of mesh: meshes near reachable seed points, meshes along rays
        /// from active cameras, and meshes whose material file name contains "simpledflat". It then
        /// removes the walkable meshes. The HashSet keeps one copy of any mesh found through
        /// several contexts.
        /// </summary>
        IEnumerable<MeshComponent> GetBlockerMeshes
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                var contexts = new GameObject[4] {World.Root,
                this.ConfigComponent != null ? this.ConfigComponent.GameObject : null,
                this.Config != null? this.Config.GameObject: null,
                this.GameObject.GetRoot()};
                
                HashSet<MeshComponent> blockers = new HashSet<MeshComponent>();

                foreach (var v in contexts.Where(p => p != null))
                {
                    // Seeds are looked up per context, but the camera list is the same in every
                    // pass.
                    var reachableSeeds = new List<TagNavMeshReachableSeedComponent>(v.AllComponents.OfType<TagNavMeshReachableSeedComponent>());
                    var cameras = new List<CameraComponent>(
                                                       CameraComponentPool.Instance.Cameras.Where(p => p.GameObject.Active)
                                                    );

                    var reachableSeedPoints = reachableSeeds.Select(p => p.GameObject.WorldPosition);
                    var cameraRays = cameras.Select(p => p.ScreenPointToRay(Vector3.Zero));

                    // The three-element array only repeats v's matching meshes up to three times.
                    // SelectMany flattens them and the HashSet keeps one of each.
                    var gizmoContext = new GameObject[3] {World.Root,
                            this.ConfigComponent != null ? this.ConfigComponent.GameObject : null,
                            this.Config != null? this.Config.GameObject: null}.Select(
                    p1 => v.AllComponents.OfType<Ixtarex.Engine.MeshComponent>()
                              .Where(p2 => p2.Material != null && p2.Material.FileName != null && p2.Material.FileName.Contains("simpledflat")))
                    .SelectMany(p => p);

                    blockers.UnionWith(Scene.GetMeshesInRange(reachableSeedPoints, v));
                    blockers.UnionWith(Scene.GetMeshesInRange(cameraRays, v));
                    blockers.UnionWith(gizmoContext);

                    var walkableMeshes = GetWalkableMeshes;
                    if (walkableMeshes != null)
                    {
                        // Removed after each context's union, so a walkable mesh never stays in
                        // the result.
                        blockers.ExceptWith(walkableMeshes);
                    }
                }


                return blockers;
            }
        }

        IEnumerable<NavMeshVolume> GetNegativeVolumes
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }


        /// <summary>
        /// Every out array is null after an early return, which happens when the native save size
        /// is zero or less or when the baked file cannot be read. Otherwise the arrays are sized
        /// from the native counters. For example, GlobalPolyCount 40 and TriangleCount 70 give 40
        /// tile indices, 40 poly indices and 210 vertices.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe void GetNavMeshTileIdxPolyIdxTriangles(out int[] tileIdx, out int[] polyIdx, out Vector3[] vertices)
        {
            tileIdx = polyIdx = null;
            vertices = null;

            int sizeInBytes = GetSaveDataSize();

            if (sizeInBytes <= 0)
                return;

            int[] data = MeshUtil.InitializeIntArray(sizeInBytes);
            InitFileNames();

            // The file is looked up under World.RootFolder, by the plain or the versioned name
            // depending on useBaseFileName.
            bool result = BakedData.GetData(System.IO.Path.Combine(World.RootFolder, useBaseFileName ? baseFileName : bakedDataFilename), data);

            if (result == false)
                return;

            var counters = GetCounters();
            var polyCount = counters.GlobalPolyCount;
            var triangleCount = counters.TriangleCount;

            tileIdx = new int[polyCount];
            polyIdx = new int[polyCount];
            vertices = new Vector3[triangleCount * 3];
            // Both index arrays and the vertex buffer stay pinned while the native side fills
            // them.
            fixed (int* tiles = tileIdx, polys = polyIdx)
            fixed (Vector3* triangles = vertices)
            {
                GetNavMeshTileIdxPolyIdxTriangles((System.IntPtr)tiles, (System.IntPtr)polys, (System.IntPtr)triangles);
            }
        }
    }
}
