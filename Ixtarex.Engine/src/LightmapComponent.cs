/*
 * Wraps a native lightmap object held through the IntPtr `self` and exposes its baking and
 * runtime-lighting steps as small managed methods. Nearly every method forwards `self` plus its
 * arguments to a Cdecl entry point exported from the "__Internal" image. Engine value types such
 * as Color, Vector3 and AxisBox2 cross the boundary as their `Self` pointers. `self` is set by
 * ConstructNative or InitSelf and released by CloseHandle, and only when `autoDestroy` is true.
 * Dispose2 tears down in a fixed order, once: Disposing subscribers first, then every
 * LightmapTextures entry, then the native handle.
 */
namespace Ixtarex.Engine
{
    using Ixtarex.Aspects;
    using Ixtarex.Templates;
    using Ixtarex.Util;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The class implements IBakeable, IDisposable, INativeReference and IFastAccess. No wrapper
    /// below checks `self` for IntPtr.Zero. Each one passes the handle unchanged, so
    /// ConstructNative or InitSelf must have run before any native call is made.
    /// </summary>
    [KeepInHeadlessMode(false)]
    public class LightmapComponent : Component, IBakeable, IDisposable, INativeReference, IFastAccess
    {
        public LightmapComponent() { }

        /// <summary>
        /// Per-part lightmap placement record. TextureIdx, UVOffset and UVCount have the same names
        /// as the textureIdx, uvOffset and uvCount parameters of AssignLightmap_private.
        /// </summary>
        public struct InstanceInfo
        {
            /// <summary>
            /// Index of the mesh part this record describes, a sibling of the partIdx arguments
            /// taken by the native instance calls.
            /// </summary>
            public int Part;
            public int TextureIdx;
            /// <summary>
            /// UVOffset and UVCount travel together and describe one UV range for the part.
            /// </summary>
            public int UVOffset;
            public int UVCount;

            /// <summary>
            /// Serializes the record into a caller-owned BinaryWriter. The writer is not closed
            /// here, so several records can be written in sequence to one stream.
            /// </summary>
            public void Write(BinaryWriter writer) { }
        }

        /// <summary>
        /// Groups the InstanceInfo records that belong to one path string. It is a class rather
        /// than a struct, so the list is shared by reference wherever a MeshInfo is passed.
        /// </summary>
        public class MeshInfo
        {
            /// <summary>
            /// Readonly, so it can be assigned only in the constructor and is fixed for the life of
            /// the record.
            /// </summary>
            private readonly string path;
            /// <summary>
            /// Not readonly, so the list reference can be replaced after construction, unlike
            /// `path`.
            /// </summary>
            private List<InstanceInfo> instanceInfos;

            public MeshInfo(string path) { }
            public string Path { get; }
            public List<InstanceInfo> InstanceInfos { get; }
            /// <summary>
            /// Same BinaryWriter shape as InstanceInfo.Write, so a mesh and its instances can go to
            /// one stream.
            /// </summary>
            public void Write(BinaryWriter writer) { }
        }

        /// <summary>
        /// Backing store for LightmapFilePath. It has the same name as the lightmapFilePath
        /// argument of the Begin-assign native call.
        /// </summary>
        private string lightmapFilePath;

        /// <summary>
        /// Per-instance flag, separate from the static lowEndMode shared by all instances.
        /// </summary>
        private bool autoReassignLightmaps;
        /// <summary>
        /// Static readonly, so fileCode and fileVersion can only be assigned by a static
        /// initializer or static constructor and are shared by all instances.
        /// </summary>
        private static readonly int fileCode;
        private static readonly int fileVersion;
        /// <summary>
        /// Readonly guards only the array reference. Because the field is public, any caller can
        /// still overwrite individual characters.
        /// </summary>
        public static readonly char[] seps;

        /// <summary>
        /// Dispose2 walks this list by Count and disposes each entry. It must therefore be non-null
        /// when disposing, or the loop throws before the native handle is closed.
        /// </summary>
        private List<LightmapTextures> lightmapTextures;
        /// <summary>
        /// Static, so a value set through LowEndMode applies to every LightmapComponent at once.
        /// </summary>
        private static bool lowEndMode;

        /// <summary>
        /// Native object pointer; IntPtr.Zero means none is held. CloseHandle resets it to zero
        /// after destruction, which makes a second close do nothing.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        private IntPtr self;

        /// <summary>
        /// Ownership flag. When it is false, CloseHandle leaves the native object alone, which
        /// suits a handle adopted through InitSelf that belongs to someone else.
        /// </summary>
        private bool autoDestroy;
        /// <summary>
        /// Set only at the end of a successful Dispose2. It keeps textures and the native object
        /// from being released twice.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Static, so one map is shared by every instance.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The FileName attribute carries the label "Lightmap File" and the "*.Lightmap" filter.
        /// The Category string places the property in a named editor group. The property is virtual
        /// so a subclass can change how the path is stored.
        /// </summary>
        [Ixtarex.Util.FileName("Lightmap File", "*.Lightmap")]
        [Category("050.Baker")]
        public virtual string LightmapFilePath { set { } }

        /// <summary>
        /// Browsable(false) hides this setter from property grids built on System.ComponentModel,
        /// while code can still set it.
        /// </summary>
        [Browsable(false)]
        public bool UseBaseFileName { set { } }

        /// <summary>
        /// Virtual and read-only, so derived types decide what counts as dirty.
        /// </summary>
        public virtual bool IsDirty { get; }

        /// <summary>
        /// Passed unchanged to ResetPrecompute and ResetBake. An enum marshals as its underlying
        /// int, so Local reaches native code as 0 and the next two members as 1 and 2. Reordering
        /// or inserting members changes which executor native code selects.
        /// </summary>
        public enum BuildExecutorType
        {
            Local,
            FASTBuild,
            SNDBS
        }

        /// <summary>
        /// Virtual, so a derived component can supply its own bake sequence built from the
        /// protected wrappers below.
        /// </summary>
        public virtual void Bake() { }

        /// <summary>
        /// Setter on a static member, affecting all instances rather than the one it is called
        /// through.
        /// </summary>
        public static bool LowEndMode { set { } }

        /// <summary>
        /// Takes MeshInfo records, whose InstanceInfo entries carry the texture index and UV range
        /// that AssignLightmap_private accepts.
        /// </summary>
        private void DoAssignLightmaps(MeshInfo[] meshInfos) { }

        public void AssignLightmaps() { }

        /// <summary>
        /// Public counterpart to AssignLightmaps.
        /// </summary>
        public void UnassignLightmaps() { }

        /// <summary>
        /// Public entry alongside AssignLightmaps and UnassignLightmaps. It is a third distinct
        /// operation, not an alias of either.
        /// </summary>
        public void ReassignLightmaps() { }

        /// <summary>
        /// OnCreate is a protected override, while OnActivate and OnDeactivate are public overrides
        /// of Component's lifecycle hooks.
        /// </summary>
        protected override void OnCreate() { }

        public override void OnActivate() { }

        public override void OnDeactivate() { }

        /// <summary>
        /// Explicit interface implementation, so the raw pointer is reachable only by casting to
        /// INativeReference. It reads IntPtr.Zero before construction and after CloseHandle has
        /// destroyed an owned object.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            get
            {
                return self;
            }
        }

        /// <summary>
        /// Raised by Dispose2 before textures and the native object are released, so handlers still
        /// see a live `self`.
        /// </summary>
        protected event Action Disposing;

        /// <summary>
        /// "__Internal" makes the runtime look the symbol up in the running program image rather
        /// than a separate library. CloseHandle is the only caller.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_Destruct"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_Destruct(IntPtr self);

        /// <summary>
        /// Returns a fresh native object pointer. ConstructNative stores it and marks it owned.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_Construct"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr LightmapComponent_Construct();

        /// <summary>
        /// Wrapped by the protected Owner_private setter, which takes the owner as a raw pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_SetOwner_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_SetOwner_private(IntPtr self, IntPtr gameObjectOwner);

        protected IntPtr Owner_private { set { } }

        /// <summary>
        /// Strings in these imports use the default DllImport character set, which is ANSI. They
        /// are converted to a null-terminated native copy for the duration of the call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_SetOutputFilePath_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_SetOutputFilePath_private(IntPtr self, string outputFilePath);

        /// <summary>
        /// Returns a raw pointer instead of a marshalled string, so the caller has to convert it to
        /// text.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GetCacheDirPath"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr LightmapComponent_GetCacheDirPath(IntPtr self);

        /// <summary>
        /// Assignment is split into a Begin call taking the file path, per-item AssignLightmap
        /// calls, and an End call, each as a separate entry point.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_BeginAssignLightmap_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_BeginAssignLightmap_private(IntPtr self, string lightmapFilePath);

        /// <summary>
        /// renderData is an int while irradiance and directional are pointers. uvOffset, uvCount
        /// and textureIdx line up with the InstanceInfo fields.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_AssignLightmap_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_AssignLightmap_private(IntPtr self, IntPtr snc, int renderData, IntPtr irradiance, IntPtr directional, int uvOffset, int uvCount, int textureIdx);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_EndAssignLightmap_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_EndAssignLightmap_private(IntPtr self);

        /// <summary>
        /// Takes BuildExecutorType directly, relying on its int representation.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_ResetPrecompute_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_ResetPrecompute_private(IntPtr self, BuildExecutorType buildExecutor);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_ClearCache_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_ClearCache_private(IntPtr self);

        /// <summary>
        /// U1 marshals the return as a single byte. The default bool marshalling is a four-byte
        /// value, which would read stray bytes from a one-byte native result.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_ValidateLicense_private"), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool LightmapComponent_ValidateLicense_private(IntPtr self);

        /// <summary>
        /// Both the return value and the breakChartOnMaterialBoundary argument cross as one-byte
        /// bools. strictnessLevel is a plain int.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_ValidateMesh_private"), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool LightmapComponent_ValidateMesh_private(IntPtr self, IntPtr meshComponent, string path, int strictnessLevel, [MarshalAs(UnmanagedType.U1)] bool breakChartOnMaterialBoundary);

        /// <summary>
        /// This getter is not wrapped on the managed side here, while its setter is wrapped by the
        /// public SetSkipMeshWithBadUV.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GetSkipMeshWithBadUV"), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool LightmapComponent_GetSkipMeshWithBadUV(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_SetSkipMeshWithBadUV"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_SetSkipMeshWithBadUV(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        /// <summary>
        /// Returns an int from native code. The pixel sizes and cluster size are floats passed
        /// positionally.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_CreateInstances_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int LightmapComponent_CreateInstances_private(IntPtr self, IntPtr meshComponent, string path, float outputPixelSize, float emissiveOutputPixelSize, float clusterSize);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_CreatePrecomputedInstance_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_CreatePrecomputedInstance_private(IntPtr self, IntPtr meshComponent, int partIdx, string path, int systemIdx);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_PackGeometry_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_PackGeometry_private(IntPtr self, int geometryIdx);

        /// <summary>
        /// Eight positional arguments after `self`; int and float parameters of the same type can
        /// be swapped without a compile error. The result is an int.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_CreateSystems_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int LightmapComponent_CreateSystems_private(IntPtr self, int targetNumPixels, float maxDistanceInPixelUnits, float clusterSize, int irradianceBudget, int irradianceQuality, float backFaceTolerance, int environmentResolution, int samplesPerCluster);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_CreatePrecomputedSystems_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_CreatePrecomputedSystems_private(IntPtr self, int systemCount);

        /// <summary>
        /// positions is a raw pointer paired with count, so the caller must keep that memory valid
        /// for the call.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_CreateProbeSet_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_CreateProbeSet_private(IntPtr self, IntPtr positions, int count, int environmentResolution);

        /// <summary>
        /// Packing, dependency calculation, clustering and light precompute each report success as
        /// a one-byte bool.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_PackSystems_private"), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool LightmapComponent_PackSystems_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_CalculateSystemsDependencies_private"), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool LightmapComponent_CalculateSystemsDependencies_private(IntPtr self, float rayOriginsPerPixelArea);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_ClusterSystems_private"), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool LightmapComponent_ClusterSystems_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_LightPrecomputeSystems_private"), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool LightmapComponent_LightPrecomputeSystems_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_CreateRayOriginPositions_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_CreateRayOriginPositions_private(IntPtr self);

        /// <summary>
        /// The instance getters below take an instIdx.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GetInstanceCount_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int LightmapComponent_GetInstanceCount_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GetInstancePath_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr LightmapComponent_GetInstancePath_private(IntPtr self, int instIdx);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GetInstanceBakeSystem_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int LightmapComponent_GetInstanceBakeSystem_private(IntPtr self, int instIdx);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GetInstancePartIdx_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int LightmapComponent_GetInstancePartIdx_private(IntPtr self, int instIdx);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GetInstanceVertexCount_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int LightmapComponent_GetInstanceVertexCount_private(IntPtr self, int instIdx);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GetInstanceSystemIdx_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int LightmapComponent_GetInstanceSystemIdx_private(IntPtr self, int instIdx);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GetInstanceChartCount_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int LightmapComponent_GetInstanceChartCount_private(IntPtr self, int instIdx);

        /// <summary>
        /// The result comes back through the caller-supplied ret pointer rather than as a return
        /// value.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GetInstanceChartPackedBoundingRect_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_GetInstanceChartPackedBoundingRect_private(IntPtr self, int instIdx, int chartIdx, IntPtr ret);

        /// <summary>
        /// The wrapper passes AxisBox2.Self here, so the rectangle crosses as a pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_SetInstanceChartPackedBoundingRect_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_SetInstanceChartPackedBoundingRect_private(IntPtr self, int instIdx, int chartIdx, IntPtr packedBoundingRect);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GetSystemCount_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int LightmapComponent_GetSystemCount_private(IntPtr self);

        /// <summary>
        /// Like the chart getter, the output location is the caller's ret pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GetInstancePosition_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_GetInstancePosition_private(IntPtr self, IntPtr meshComponent, int partIdx, IntPtr ret);

        /// <summary>
        /// Bake-side reset, taking the same executor enum as the precompute reset.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_ResetBake_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_ResetBake_private(IntPtr self, BuildExecutorType buildExecutor);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_CreateAtlasMeshes_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_CreateAtlasMeshes_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool breakChartOnMaterialBoundary);

        /// <summary>
        /// Twelve arguments after `self`, mixing ints, floats and two one-byte bools. The order
        /// must match the native signature exactly.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_CreateBakeSystem_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int LightmapComponent_CreateBakeSystem_private(IntPtr self, int size, [MarshalAs(UnmanagedType.U1)] bool inputOnly, float pushOff, float aoDistance, int aoQuality, float aoCullingThreshold, int maxAntialiasingSamples, int maxLightSamples, int postProcessingFilterSize, float backFaceTolerance, int finalGatherQuality, [MarshalAs(UnmanagedType.U1)] bool finalGatherPostFiltering);

        /// <summary>
        /// transparencyColor arrives as Color.Self from AssignInstancesToBakeSystem_private.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_AssignInstancesToBakeSystem_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_AssignInstancesToBakeSystem_private(IntPtr self, IntPtr meshComponent, int bakeSystemIdx, float weight, IntPtr transparencyColor);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_SplitBakeSystem_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_SplitBakeSystem_private(IntPtr self, int bakeSystemIdx, int targetCount);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GetBakeSystemCount_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int LightmapComponent_GetBakeSystemCount_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_PackBakeSystemCharts_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_PackBakeSystemCharts_private(IntPtr self, int bakeSystemIdx, int padding, [MarshalAs(UnmanagedType.U1)] bool detectChartsWithCylindricalShape);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_AssignBakeUVs_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_AssignBakeUVs_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_RestoreUVs_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_RestoreUVs_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GenerateBakeInputTextures_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_GenerateBakeInputTextures_private(IntPtr self, int bakeSystemIdx, float emissivityScale);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_CreateBakeInputSystems_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_CreateBakeInputSystems_private(IntPtr self, string outputPrefix);

        /// <summary>
        /// The light is passed as a raw pointer with an int hash code. AddRuntimeLight has the same
        /// shape for the runtime path.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_AddBakeLight_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_AddBakeLight_private(IntPtr self, IntPtr lc, int hashCode);

        /// <summary>
        /// This export and the runtime light, swap and skip-UV exports lack the _private suffix,
        /// and their managed wrappers are public.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_SetEnvironmentMap"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_SetEnvironmentMap(IntPtr self, IntPtr texture, IntPtr envColor, float intensity, int resolution);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_UpdateVisibilityBuffers_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_UpdateVisibilityBuffers_private(IntPtr self);

        /// <summary>
        /// This entry point and the Bake* exports below take only `self`, with no parameters or
        /// results.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_RunEnlightenSolver_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_RunEnlightenSolver_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_BakeIndirect_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_BakeIndirect_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_BakeDirect_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_BakeDirect_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_BakeFinalGather_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_BakeFinalGather_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_BakeAO_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_BakeAO_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_BakeVisibility_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_BakeVisibility_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_BakeProbeSetDirect_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_BakeProbeSetDirect_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_BakeProbeSetIndirect_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_BakeProbeSetIndirect_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_WriteLightmapUV_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_WriteLightmapUV_private(IntPtr self);

        /// <summary>
        /// dominantLightDirection and dominantLightIntensity cross as Vector3.Self and Color.Self
        /// pointers. finalGather is a one-byte bool.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_ComposeLightmapImages_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_ComposeLightmapImages_private(IntPtr self, string lightmapFolder, string outputPath, float direct, float indirect, [MarshalAs(UnmanagedType.U1)] bool finalGather, float ambientOcclusion, IntPtr dominantLightDirection, IntPtr dominantLightIntensity);

        /// <summary>
        /// Reports success as a one-byte bool. The output destination is the coefficients pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_ComposeProbeSetOutputs_private"), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool LightmapComponent_ComposeProbeSetOutputs_private(IntPtr self, float direct, float indirect, IntPtr coefficients);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_ResetRuntime_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_ResetRuntime_private(IntPtr self);

        /// <summary>
        /// Reports success as a one-byte bool, unlike the void runtime calls around it.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_LoadRadiosityData_private"), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool LightmapComponent_LoadRadiosityData_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_AssignRuntimeLightmaps_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_AssignRuntimeLightmaps_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_GenerateRuntimeInputTextures_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_GenerateRuntimeInputTextures_private(IntPtr self, int systemIdx, float emissivityScale);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_AddRuntimeLight"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_AddRuntimeLight(IntPtr self, IntPtr lc, int hashCode);

        /// <summary>
        /// Runtime per-system calls take a systemIdx; SolveRadiosity also takes an indirect scale.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_UpdateInputLighting_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_UpdateInputLighting_private(IntPtr self, int systemIdx);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_SolveRadiosity_private"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_SolveRadiosity_private(IntPtr self, int systemIdx, float indirectScale);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "LightmapComponent_SwapRuntimeOutput"), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void LightmapComponent_SwapRuntimeOutput(IntPtr self);

        /// <summary>
        /// Adopts an existing native pointer. It overwrites `self` without releasing a previous
        /// one, so call it only while no owned handle is held. The default of true takes ownership,
        /// and passing false leaves destruction to whoever created the object.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            this.autoDestroy = autoDestroy;
            self = _self;
        }

        /// <summary>
        /// With autoDestroy false, or no handle held, nothing happens and `self` keeps its value.
        /// </summary>
        private void CloseHandle()
        {
            if (autoDestroy && self != IntPtr.Zero)
            {
                LightmapComponent_Destruct(self);
                // Zeroing after destruction makes later calls to CloseHandle skip the native
                // destructor.
                self = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Explicit interface member that forwards to the public Dispose, so both paths share
        /// Dispose2.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        public void Dispose()
        {
            Dispose2(disposing: true);
        }

        /// <summary>
        /// Runs at most once per object. Example: Dispose2(false) on a live object throws, and
        /// since `disposed` stays false, a later Dispose() still releases everything.
        /// </summary>
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    // An event with no subscribers is null, hence the check before raising it.
                    if (Disposing != null)
                    {
                        Disposing();
                    }
                    // Textures are released before the native object is destroyed.
                    for (int i = 0; i < lightmapTextures.Count; i++)
                    {
                        lightmapTextures[i].Dispose();
                    }
                    CloseHandle();
                    // Set only after every step succeeds. If a texture's Dispose throws,
                    // `disposed` stays false and the native handle is kept.
                    disposed = true;
                    return;
                }
                // Reached only when disposing is false on an object not yet disposed. Nothing has
                // been released at this point.
                throw new InvalidOperationException("DisposeHelper::Dispose called from non-main thread");
            }
        }

        /// <summary>
        /// Virtual, so a subclass can construct a different native object. It overwrites `self` and
        /// always marks it owned.
        /// </summary>
        protected virtual void ConstructNative()
        {
            autoDestroy = true;
            self = LightmapComponent_Construct();
        }

        /// <summary>
        /// The protected wrappers from here on pass `self` as the first argument and forward their
        /// parameters unchanged in the same order.
        /// </summary>
        protected void SetOutputFilePath_private(string outputFilePath)
        {
            LightmapComponent_SetOutputFilePath_private(self, outputFilePath);
        }

        protected void BeginAssignLightmap_private(string lightmapFilePath)
        {
            LightmapComponent_BeginAssignLightmap_private(self, lightmapFilePath);
        }

        protected void AssignLightmap_private(IntPtr snc, int renderData, IntPtr irradiance, IntPtr directional, int uvOffset, int uvCount, int textureIdx)
        {
            LightmapComponent_AssignLightmap_private(self, snc, renderData, irradiance, directional, uvOffset, uvCount, textureIdx);
        }

        protected void EndAssignLightmap_private()
        {
            LightmapComponent_EndAssignLightmap_private(self);
        }

        protected void ResetPrecompute_private(BuildExecutorType buildExecutor)
        {
            LightmapComponent_ResetPrecompute_private(self, buildExecutor);
        }

        protected void ClearCache_private()
        {
            LightmapComponent_ClearCache_private(self);
        }

        /// <summary>
        /// MarshalAs on a managed method's parameter has no effect. The one-byte marshalling
        /// happens on the extern it calls.
        /// </summary>
        public void SetSkipMeshWithBadUV([MarshalAs(UnmanagedType.U1)] bool value)
        {
            LightmapComponent_SetSkipMeshWithBadUV(self, value);
        }

        protected void CreatePrecomputedInstance_private(IntPtr meshComponent, int partIdx, string path, int systemIdx)
        {
            LightmapComponent_CreatePrecomputedInstance_private(self, meshComponent, partIdx, path, systemIdx);
        }

        protected void PackGeometry_private(int geometryIdx)
        {
            LightmapComponent_PackGeometry_private(self, geometryIdx);
        }

        protected void CreatePrecomputedSystems_private(int systemCount)
        {
            LightmapComponent_CreatePrecomputedSystems_private(self, systemCount);
        }

        protected void CreateProbeSet_private(IntPtr positions, int count, int environmentResolution)
        {
            LightmapComponent_CreateProbeSet_private(self, positions, count, environmentResolution);
        }

        protected void CreateRayOriginPositions_private()
        {
            LightmapComponent_CreateRayOriginPositions_private(self);
        }

        /// <summary>
        /// Passes the box's Self pointer, so the AxisBox2 must wrap valid native memory for the
        /// duration of the call.
        /// </summary>
        protected void SetInstanceChartPackedBoundingRect_private(int instIdx, int chartIdx, AxisBox2 packedBoundingRect)
        {
            LightmapComponent_SetInstanceChartPackedBoundingRect_private(self, instIdx, chartIdx, packedBoundingRect.Self);
        }

        protected void ResetBake_private(BuildExecutorType buildExecutor)
        {
            LightmapComponent_ResetBake_private(self, buildExecutor);
        }

        protected void CreateAtlasMeshes_private([MarshalAs(UnmanagedType.U1)] bool breakChartOnMaterialBoundary)
        {
            LightmapComponent_CreateAtlasMeshes_private(self, breakChartOnMaterialBoundary);
        }

        /// <summary>
        /// The Color is passed as its Self pointer, the same way as SetEnvironmentMap and
        /// ComposeLightmapImages_private.
        /// </summary>
        protected void AssignInstancesToBakeSystem_private(IntPtr meshComponent, int bakeSystemIdx, float weight, Color transparencyColor)
        {
            LightmapComponent_AssignInstancesToBakeSystem_private(self, meshComponent, bakeSystemIdx, weight, transparencyColor.Self);
        }

        protected void SplitBakeSystem_private(int bakeSystemIdx, int targetCount)
        {
            LightmapComponent_SplitBakeSystem_private(self, bakeSystemIdx, targetCount);
        }

        protected void PackBakeSystemCharts_private(int bakeSystemIdx, int padding, [MarshalAs(UnmanagedType.U1)] bool detectChartsWithCylindricalShape)
        {
            LightmapComponent_PackBakeSystemCharts_private(self, bakeSystemIdx, padding, detectChartsWithCylindricalShape);
        }

        protected void AssignBakeUVs_private()
        {
            LightmapComponent_AssignBakeUVs_private(self);
        }

        protected void RestoreUVs_private()
        {
            LightmapComponent_RestoreUVs_private(self);
        }

        protected void GenerateBakeInputTextures_private(int bakeSystemIdx, float emissivityScale)
        {
            LightmapComponent_GenerateBakeInputTextures_private(self, bakeSystemIdx, emissivityScale);
        }

        protected void CreateBakeInputSystems_private(string outputPrefix)
        {
            LightmapComponent_CreateBakeInputSystems_private(self, outputPrefix);
        }

        protected void AddBakeLight_private(IntPtr lc, int hashCode)
        {
            LightmapComponent_AddBakeLight_private(self, lc, hashCode);
        }

        /// <summary>
        /// Public, unlike most wrappers. The texture is already a raw pointer, while the color is
        /// converted through Self.
        /// </summary>
        public void SetEnvironmentMap(IntPtr texture, Color envColor, float intensity, int resolution)
        {
            LightmapComponent_SetEnvironmentMap(self, texture, envColor.Self, intensity, resolution);
        }

        protected void UpdateVisibilityBuffers_private()
        {
            LightmapComponent_UpdateVisibilityBuffers_private(self);
        }

        protected void RunEnlightenSolver_private()
        {
            LightmapComponent_RunEnlightenSolver_private(self);
        }

        protected void BakeIndirect_private()
        {
            LightmapComponent_BakeIndirect_private(self);
        }

        protected void BakeDirect_private()
        {
            LightmapComponent_BakeDirect_private(self);
        }

        protected void BakeFinalGather_private()
        {
            LightmapComponent_BakeFinalGather_private(self);
        }

        protected void BakeAO_private()
        {
            LightmapComponent_BakeAO_private(self);
        }

        protected void BakeVisibility_private()
        {
            LightmapComponent_BakeVisibility_private(self);
        }

        protected void BakeProbeSetDirect_private()
        {
            LightmapComponent_BakeProbeSetDirect_private(self);
        }

        protected void BakeProbeSetIndirect_private()
        {
            LightmapComponent_BakeProbeSetIndirect_private(self);
        }

        protected void WriteLightmapUV_private()
        {
            LightmapComponent_WriteLightmapUV_private(self);
        }

        /// <summary>
        /// Vector3 and Color are reduced to their Self pointers before the call, and the remaining
        /// arguments pass positionally.
        /// </summary>
        protected void ComposeLightmapImages_private(string lightmapFolder, string outputPath, float direct, float indirect, [MarshalAs(UnmanagedType.U1)] bool finalGather, float ambientOcclusion, Vector3 dominantLightDirection, Color dominantLightIntensity)
        {
            LightmapComponent_ComposeLightmapImages_private(self, lightmapFolder, outputPath, direct, indirect, finalGather, ambientOcclusion, dominantLightDirection.Self, dominantLightIntensity.Self);
        }

        protected void ResetRuntime_private()
        {
            LightmapComponent_ResetRuntime_private(self);
        }

        protected void AssignRuntimeLightmaps_private()
        {
            LightmapComponent_AssignRuntimeLightmaps_private(self);
        }

        /// <summary>
        /// Runtime wrappers take a systemIdx, selecting one system per call rather than acting on
        /// all of them.
        /// </summary>
        protected void GenerateRuntimeInputTextures_private(int systemIdx, float emissivityScale)
        {
            LightmapComponent_GenerateRuntimeInputTextures_private(self, systemIdx, emissivityScale);
        }

        /// <summary>
        /// Public runtime entry taking a raw light pointer and hash code, the same shape as
        /// AddBakeLight_private.
        /// </summary>
        public void AddRuntimeLight(IntPtr lc, int hashCode)
        {
            LightmapComponent_AddRuntimeLight(self, lc, hashCode);
        }

        protected void UpdateInputLighting_private(int systemIdx)
        {
            LightmapComponent_UpdateInputLighting_private(self, systemIdx);
        }

        protected void SolveRadiosity_private(int systemIdx, float indirectScale)
        {
            LightmapComponent_SolveRadiosity_private(self, systemIdx, indirectScale);
        }

        /// <summary>
        /// Public and without arguments, so callers on the runtime path can invoke it directly.
        /// </summary>
        public void SwapRuntimeOutput()
        {
            LightmapComponent_SwapRuntimeOutput(self);
        }

        /// <summary>
        /// Explicit IFastAccess member, reachable only through the interface. It receives an int
        /// token, a level and a boxed value.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value) { }

        /// <summary>
        /// Holds an irradiance and directional texture pair with a texture array index. Dispose2
        /// disposes every entry in lightmapTextures.
        /// </summary>
        private class LightmapTextures : IDisposable
        {
            private Texture irradiance;
            private Texture directional;
            /// <summary>
            /// Exposed only through a setter, like the two texture properties below.
            /// </summary>
            private int textureArrayIdx;

            public LightmapTextures(Texture irradiance, Texture directional) { }

            public void Dispose() { }

            public Texture Irradiance { set { } }

            public Texture Directional { set { } }

            public int TextureArrayIdx { set { } }
        }
    }
}
