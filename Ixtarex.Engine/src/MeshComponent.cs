/*
 * Wraps a native mesh object for a scene-node component: nearly every member forwards to an extern
 * entry point, passing the pointer that ConstructNative stores through InitSelf, so that pointer
 * must exist before any other call. Custom geometry is built by CreateMeshPart, which on first use
 * turns the native mesh into a custom one and returns a MeshPart holding the native part index;
 * that part pins managed vertex, index and bounding-box data and passes raw addresses and byte
 * sizes to the native buffers. Materials are read through a lazily filled list that
 * ClearMaterialCache drops, telling OnMaterialsChanged listeners; Material and MaterialInstance
 * work on the first buffer only. RemoveMesh resets the part state so a later part starts a new
 * custom mesh, and the static-batching members keep one segment handle per part.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Templates;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [KeepInHeadlessMode(false)]
    [Component("Graphics/Geometry/Mesh", true)]
    public partial class MeshComponent : SceneNodeComponent, IMaterialProvider, IBounded, IUngroupableComponent, IFastAccess
    {
        #region Fields

        /// <summary>
        /// Endings of the scene files that meshes come from.
        /// </summary>
        public const string ColladaExt = ".dae";
        public const string GLTFExt = ".gltf";

        private ComponentGroup BeforeRenderComponentGroup;

        public event System.Action<Component, ComponentGroup> GroupMembershipChanged;

        /// <summary>
        /// Cache of one Material wrapper per buffer, indexed by buffer index, with null where the
        /// native handle is zero; the field itself being null means the list must be rebuilt on the
        /// next GetMaterial.
        /// </summary>
        private List<Material> materials;

        /// <summary>
        /// Parts made by CreateMeshPart, in creation order; null until the first part is made and
        /// again after RemoveMesh, which is also what Parts returns in those states.
        /// </summary>
        private List<MeshPart> parts;
        /// <summary>
        /// True once the native mesh has been asked to become a custom mesh; CreateMeshPart reads
        /// it so that InitCustomMesh runs only once per mesh, and RemoveMesh sets it back to false.
        /// </summary>
        private bool firstPart;
        /// <summary>
        /// Result of that single InitCustomMesh call, non-zero meaning true; it stays fixed until
        /// RemoveMesh, so a mesh refused once makes every later CreateMeshPart throw.
        /// </summary>
        private bool canPart;
        /// <summary>
        /// Managed colours behind VertexColors; the engine only receives them when GPUResourceDirty
        /// is set to true.
        /// </summary>
        private Color[] vertexColors;

        #endregion

        #region Types declarations
        /// <summary>
        /// A part of the mesh with its specific vertex, index and material buffers
        /// </summary>
        private class MeshPart : IMeshPart
        {
            // Used for faster allocation (semantically redundant as meshComponent.GetVertexType(partIndex))
            Type vertexType;
            /// <summary>
            /// Its integer value divides the vertex or index count to give the primitive count in
            /// SetVertices and both SetIndices overloads; SetVertices asserts it is not Undefined.
            /// </summary>
            PrimitiveType primitiveType;
            /// <summary>
            /// Owning component; every native call this part makes goes through it together with
            /// partIndex.
            /// </summary>
            MeshComponent meshComponent;
            /// <summary>
            /// Buffer index returned by the native part creation in CreateMeshPart; it selects this
            /// part's buffer in each forwarding call.
            /// </summary>
            int partIndex;
            /// <summary>
            /// Last value given to the Material setter, kept only to tell whether a new value
            /// differs; the part has no getter for it.
            /// </summary>
            Material material;

            /// <summary>
            /// Only stores its arguments; the native buffer already exists, since CreateMeshPart
            /// creates it before constructing the part.
            /// </summary>
            public MeshPart(Type type, MeshComponent meshComponent, int partIndex, PrimitiveType primitiveType)
            {
                VertexType = type;
                this.meshComponent = meshComponent;
                this.partIndex = partIndex;
                PrimitiveType = primitiveType;
            }

            /// <summary>
            /// Uploads a whole vertex array at once: first the primitive count is derived from the
            /// vertex count, then vertices.Length times one vertex's byte size is copied from the
            /// pinned array, e.g. 4 vertices of a 32-byte type send 128 bytes. Both asserts run in
            /// debug builds only.
            /// </summary>
            public void SetVertices(Array vertices)
            {
                Debug.Assert(vertices != null && vertices.Length > 0);
                Debug.Assert(primitiveType != PrimitiveType.Undefined);

                int vertexTypeSize = 0;
                int alignment = 0;
                // Reads the byte size of one vertexType element, which scales the byte count
                // passed with the data below.
                VertexBufferUtil.GetIBMemberInfo(vertexType, out vertexTypeSize, out alignment);

                {
                    // allow to change the primitive count before setting the vertices
                    meshComponent.SetPrimitiveCount_private(partIndex, (vertices.Length / (int)primitiveType));
                }
                {
                    // Pinning keeps the garbage collector from moving the array while native code
                    // reads from its address; the handle is freed as soon as the copy call
                    // returns, so native code cannot keep using the pointer afterwards.
                    GCHandle handle = GCHandle.Alloc(vertices, GCHandleType.Pinned);

                    meshComponent.SetVertexData_private(partIndex, handle.AddrOfPinnedObject(), vertices.Length * vertexTypeSize);

                    handle.Free();
                }
            }

            /// <summary>
            /// Takes int indices but sends 16-bit ones: the count sets the primitive count, then
            /// each value is narrowed to ushort, so indices must lie in 0..65535; without overflow
            /// checking a larger value keeps only its low 16 bits, e.g. 65537 becomes 1.
            /// </summary>
            public void SetIndices(int[] indices)
            {
                Debug.Assert(indices != null && indices.Length > 0);
                // Debug-only check that the native buffer was created with an integer index type.
                Debug.Assert(VertexBufferUtil.IsIntegerType(meshComponent.GetIndexType(partIndex)));
                {
                    // allow to change the primitive count before setting the vertices
                    meshComponent.SetPrimitiveCount_private(partIndex, (indices.Length / (int)primitiveType));
                }
                {
                    // Note: the C++ buffers are set as E_INDEX_TYPE.EIT_16BIT, so the indices go as
                    // 16-bit values.
                    ushort[] shortIndices = Array.ConvertAll(indices, index => (ushort)index);
                    // The converted copy is pinned, not the caller's array; the copy lives only
                    // for the duration of this call.
                    GCHandle handle = GCHandle.Alloc(shortIndices, GCHandleType.Pinned);

                    // Two bytes per index are sent, e.g. 6 indices give 12 bytes.
                    meshComponent.SetIndexData_private(partIndex, handle.AddrOfPinnedObject(), shortIndices.Length * 2);

                    handle.Free();
                }
            }

            /// <summary>
            /// Same steps as the int overload without any conversion: the caller's own array is
            /// pinned, and the debug assert asks for a native index type of ushort.
            /// </summary>
            public void SetIndices(ushort[] indices)
            {
                Debug.Assert(indices != null && indices.Length > 0);
                Debug.Assert(VertexBufferUtil.IsUShortType(meshComponent.GetIndexType(partIndex)));
                {
                    // allow to change the primitive count before setting the vertices
                    meshComponent.SetPrimitiveCount_private(partIndex, (indices.Length / (int)primitiveType));
                }
                {
                    GCHandle handle = GCHandle.Alloc(indices, GCHandleType.Pinned);

                    // sizeof(ushort) is 2, so e.g. 300 indices send 600 bytes.
                    meshComponent.SetIndexData_private(partIndex, handle.AddrOfPinnedObject(), indices.Length * sizeof(ushort));

                    handle.Free();
                }
            }

            /// <summary>
            /// Set once in the constructor; CreateMeshPart passes typeof(T), the same type that
            /// chose the native vertex layout through GetVertexDescriptor.
            /// </summary>
            public Type VertexType
            {
                get { return vertexType; }
                private set { vertexType = value; }
            }

            /// <summary>
            /// Fixed at construction to the primitive kind the native part was created with.
            /// </summary>
            public PrimitiveType PrimitiveType
            {
                get { return primitiveType; }
                private set { primitiveType = value; }
            }

            /// <summary>
            /// Write-only; SetVertices and SetIndices overwrite the primitive count with their own
            /// derived value, so a different count has to be set after those calls to last.
            /// </summary>
            public int PrimitiveCount
            {
                set
                {
                    meshComponent.SetPrimitiveCount_private(partIndex, value);
                }
            }

            /// <summary>
            /// Write-only. A non-null material must already be created (debug assert). The owner's
            /// material cache is dropped, raising OnMaterialsChanged, only when the reference
            /// differs from the last one set; a null value is stored here only, and the native
            /// buffer keeps the material it had.
            /// </summary>
            public Material Material
            {
                set
                {
                    if (value != null)
                    {
                        Debug.Assert(value.IsCreated());
                    }

                    // only clear the cache when the value actually gets changed
                    if (value != material)
                    {
                        meshComponent.ClearMaterialCache();
                    }
                    material = value;

                    if (value != null)
                    {
                        meshComponent.SetMaterial_private(partIndex, value.Handle);
                    }
                }
            }

            /// <summary>
            /// Forwards to the owner without any part index, so the box set is not tied to this
            /// part and each part's call replaces the same box.
            /// </summary>
            public void SetBoundingBox(AxisBox3 boundingBox)
            {
                meshComponent.SetBoundingBox_private(boundingBox);
            }
        }
        /// <summary>
        /// Typed part that CreateMeshPart returns; T is the vertex struct whose fields fixed the
        /// native vertex layout.
        /// </summary>
        private class MeshPart<T> : MeshPart, IMeshPart<T> where T : struct
        {
            public MeshPart(Type type, MeshComponent meshComponent, int partIndex, PrimitiveType primitiveType)
                : base(type, meshComponent, partIndex, primitiveType)
            {
            }

            /// <summary>
            /// Passes the typed array on as an Array, so it follows the same primitive-count,
            /// pinning and byte-size steps as the base method.
            /// </summary>
            public void SetVertices(T[] vertices)
            {
                base.SetVertices(vertices);
            }
        }
        #endregion // Types declarations

        #region Constructors

        public MeshComponent()
        {
        }

        /// <summary>
        /// The mesh's native object is bound to an existing scene node (SceneNodeComponent's).
        /// </summary>
        public MeshComponent(IntPtr sceneNode) : base(sceneNode)
        {
        }

        #endregion // Constructors

        #region Public methods

        /// <summary>
        /// Write-only; the value goes straight to native code, nothing is kept on the managed side.
        /// </summary>
        public bool CastShadow
        {
            set
            {
                SetCastShadow_private(value);
            }
        }

        /// <summary>
        /// Write-only, forwarded to native code like CastShadow.
        /// </summary>
        public bool ReceiveShadow
        {
            set
            {
                SetReceiveShadow_private(value);
            }
        }

        /// <summary>
        /// Write-only; the float reaches the native mesh unchanged, with no range check on this
        /// side.
        /// </summary>
        public float AnimationSpeed
        {
            set
            {
                MeshComponent_SetAnimationSpeed(nativeObject_, value);
            }
        }

        /// <summary>
        /// Sends all colours in one native call: the array is pinned, its size passed as four bytes
        /// a colour, e.g. 100 colours send 400 bytes, then unpinned. The attribute is cast by
        /// numeric value to the native enum, so VertexAttributes must number its members the way
        /// the native type does; mask is passed through untouched.
        /// </summary>
        public void SetAllVertexColors(Color32[] colors, int mask = 15, VertexAttributes attribute = VertexAttributes.Color0)
        {
            GCHandle pinnedColors = GCHandle.Alloc(colors, GCHandleType.Pinned);
            {
                SetVertexColors_private(pinnedColors.AddrOfPinnedObject(), colors.Length * 4, mask, (glitch.video.E_VERTEX_ATTRIBUTE)attribute);
            }
            pinnedColors.Free();
        }

        /// <summary>
        /// If the given vertex attribute is not shared between parts then:
        /// modifications for this attribute will not be propagated further to other parts anymore
        /// </summary>
        public void UnsharedVertexAttribute(VertexAttributes vertexAttributes)
        {
            // As in SetAllVertexColors, the attribute reaches native code by numeric value, so
            // both enums must agree on their numbering.
            UnsharedVertexAttribute_private((glitch.video.E_VERTEX_ATTRIBUTE)vertexAttributes);
        }

        #region IMaterialProvider
        /// <summary>
        /// MaterialCount is read once when enumeration starts, then GetMaterial is called for each
        /// index, which rebuilds the cache first if it was dropped.
        /// </summary>
        public IEnumerable<Material> Materials
        {
            get
            {
                int materialCount = MaterialCount;
                for (int i = 0; i < materialCount; i++)
                {
                    yield return GetMaterial(i);
                }
            }
        }
        /// <summary>
        /// Raised by ClearMaterialCache, SendMaterialsChanged and SetMaterial unless their flag
        /// turns it off; the sender is this component and the arguments are empty.
        /// </summary>
        public event EventHandler OnMaterialsChanged;

        /// <summary>
        /// The number of materials, one a buffer, as the engine counts them.
        /// </summary>
        public int MaterialCount
        {
            // Asked of native code on every read; nothing is cached.
            get { return MeshComponent_GetMaterialCount_private(nativeObject_); }
        }

        /// <summary>
        /// The material of a buffer, from the cache that is built again after ClearMaterialCache.
        /// </summary>
        public Material GetMaterial(int bufferIndex)
        {
            // The whole list is rebuilt in one go on the first call after a cache drop;
            // MaterialCount is asked again on every loop test, so with 3 buffers the rebuild makes
            // 4 count calls and 3 material reads.
            if (materials == null)
            {
                materials = new List<Material>();
                for (int i = 0; i < MaterialCount; i++)
                {
                    IntPtr handle = MeshComponent_GetMaterial_private(nativeObject_, i);
                    // A zero handle stands for a buffer without material and is stored as null, so
                    // GetMaterial can return null; every rebuild creates new Material wrappers.
                    materials.Add(handle != IntPtr.Zero ? new Material(handle) : null);
                }
            }
            // bufferIndex must lie in 0..MaterialCount-1; outside that range the list throws
            // ArgumentOutOfRangeException.
            return materials[bufferIndex];
        }

        /// <summary>
        /// Invalidate the material cache(s) so that it is regenerated on the next call to 'get'.
        /// <param name="sendMaterialChangedEvent">Whether to send the event that the material changed</param>
        /// </summary>
        public void ClearMaterialCache(bool sendMaterialChangedEvent = true)
        {
            // Dropping the list is the whole invalidation; the next GetMaterial re-reads every
            // buffer from native code.
            materials = null;

            if (sendMaterialChangedEvent)
            {
                OnMaterialsChanged?.Invoke(this, new System.EventArgs());
            }
        }
        /// <summary>
        /// Lets derived classes raise the event without dropping the cache.
        /// </summary>
        protected void SendMaterialsChanged()
        {
            OnMaterialsChanged?.Invoke(this, new System.EventArgs());
        }

        /// <summary>
        /// Change the material of a buffer through its native handle.
        /// </summary>
        public void SetMaterial(int bufferIndex, IntPtr handle, bool sendMaterialChangedEvent = true)
        {
            // Sets the native buffer's material directly and leaves the materials cache as it is;
            // callers that need GetMaterial to see the change call ClearMaterialCache afterwards,
            // as the Material setter and OverrideMaterial do.
            SetMaterial_private(bufferIndex, handle);

            if (sendMaterialChangedEvent)
            {
                OnMaterialsChanged?.Invoke(this, new System.EventArgs());
            }
        }

        /// <summary>
        /// Change a material of this mesh, a mesh component may have multiple materials
        /// (this.materials is of size MaterialCount).
        /// </summary>
        public void OverrideMaterial(string name, Material material, bool keepOriginalParameters)
        {
            // The Material returned by Instantiate, not the given one, becomes buffer 0's
            // material. Listeners get OnMaterialsChanged twice: once from SetMaterial and once
            // from ClearMaterialCache.
            Material mat = material.Instantiate(keepOriginalParameters);
            SetMaterial(0, mat.Handle);
            ClearMaterialCache();
        }

        #endregion
        #endregion

        /// <summary>
        /// After base creation, when a default UI material exists it is set on every buffer the
        /// native mesh reports, with the change event suppressed; when none exists the native
        /// materials stay as they are.
        /// </summary>
        protected override void OnCreate()
        {
            base.OnCreate();
            Material hmat = UIMaterialOverride.DefaultUIMaterial;
            if (hmat != null)
            {
                int materialCount = MaterialCount;
                for (int materialId = 0; materialId < materialCount; materialId++)
                {
                    SetMaterial(materialId, hmat.Handle, false);
                }
            }
        }

        /// <summary>
        /// Flags the native transform scene node as pulse-dirty each time the component is
        /// activated.
        /// </summary>
        public override void OnActivate()
        {
            SetTransformSceneNodePulseDirty(true);
        }

        /// <summary>
        /// Adds a part of vertices of type T to the mesh, with room for the given vertices and
        /// indices. The first part makes the mesh a custom one, which has no geometry of its own.
        /// </summary>
        public IMeshPart<T> CreateMeshPart<T>(PrimitiveType primitive, int vertexCount, int indexCount = 0, Material material = null, bool dynamicVertex = false, bool dynamicIndex = false) where T : struct
        {
            // Runs once per native mesh: the first part asks native code to make the mesh custom,
            // and the answer, non-zero meaning it can take parts, is kept in canPart.
            if (!firstPart)
            {
                canPart = MeshComponent_InitCustomMesh_private(nativeObject_) != 0;
                firstPart = true;
                parts = new List<MeshPart>();
            }
            // Checked on every call, so after a refusal no part is created until RemoveMesh resets
            // firstPart.
            if (!canPart)
            {
                throw new InvalidOperationException("The mesh holds geometry of its own and takes no parts.");
            }

            // Native code creates the buffer with room for vertexCount vertices and indexCount
            // indices and returns its index; the vertex layout comes from the fields of T, and a
            // null material passes a zero handle.
            int partIndex = MeshComponent_CreateMeshPart_private(nativeObject_, primitive, vertexCount, indexCount, GetVertexDescriptor(typeof(T)),
                material != null ? material.Handle : IntPtr.Zero, dynamicVertex, dynamicIndex);
            var part = new MeshPart<T>(typeof(T), this, partIndex, primitive);
            parts.Add(part);
            if (material != null)
            {
                // A part made with a material changes what GetMaterial should return, so the cache
                // is dropped and OnMaterialsChanged raised; without a material the cache is left
                // as is.
                ClearMaterialCache();
            }
            return part;
        }

        /// <summary>
        /// The attributes that vertices of the type hold: a Vector3 is a position; in a struct the
        /// Vector3 fields named Position and Normal are those, another Vector3 is custom data, a
        /// Color32 the colour and a Vector2 the texture coordinates.
        /// </summary>
        private static GlitchVertexDescriptor GetVertexDescriptor(Type vertexType)
        {
            // A bare Vector3 vertex counts as a position only, before any field is examined.
            if (vertexType == typeof(Vector3))
            {
                return GlitchVertexDescriptor.Position;
            }

            // Starts with no attributes and ORs in one flag per recognised field, so field order
            // does not matter and repeats collapse, e.g. two extra Vector3 fields give a single
            // CustomData0. Fields of other types add nothing, so a struct without any of these
            // types yields 0. Example: Position and Normal as Vector3, a Color32 and a Vector2
            // give Position|Normal|Color0|TexCoord0.
            GlitchVertexDescriptor descriptor = 0;
            // Public and non-public instance fields are both read, so private fields count as
            // attributes too; static fields are skipped.
            foreach (var field in vertexType.GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic))
            {
                if (field.FieldType == typeof(Vector3))
                    descriptor |= field.Name == "Position" ? GlitchVertexDescriptor.Position : field.Name == "Normal" ? GlitchVertexDescriptor.Normal : GlitchVertexDescriptor.CustomData0;
                else if (field.FieldType == typeof(Color32))
                    descriptor |= GlitchVertexDescriptor.Color0;
                else if (field.FieldType == typeof(Vector2))
                    descriptor |= GlitchVertexDescriptor.TexCoord0;
            }
            return descriptor;
        }

        /// <summary>
        /// The number of vertex positions of the whole mesh, as the engine counts them. Set, the
        /// number of vertices of the vertex pool that the groups draw (see AddVertexAttrib).
        /// </summary>
        public int VertexCount
        {
            // Get and set reach different objects: the getter asks the native mesh for its
            // position count, while the setter writes to CurrentVertexPool.
            get { return MeshComponent_GetVertexPositionsCount_private(nativeObject_); }
            set { CurrentVertexPool.VertexCount = value; }
        }

        /// <summary>
        /// The colours of the mesh's vertices, one a vertex; null until colours are given. They
        /// reach the engine when the mesh is marked with GPUResourceDirty.
        /// </summary>
        public Color[] VertexColors
        {
            // Returns the stored array itself, so editing its entries changes what the next
            // GPUResourceDirty sends.
            get { return vertexColors; }
            // Storing sends nothing to the engine by itself.
            set { vertexColors = value; }
        }

        /// <summary>
        /// Set to true once VertexColors were changed: the colours are handed to the engine.
        /// </summary>
        public bool GPUResourceDirty
        {
            // Setting false, or true while no colours are stored, does nothing. Otherwise each
            // Color is copied into a Color32 from its R, G, B and A, and the whole array goes
            // through SetAllVertexColors with its default mask and the Color0 attribute.
            set
            {
                if (value && vertexColors != null)
                {
                    var colors = new Color32[vertexColors.Length];
                    for (int i = 0; i < colors.Length; i++)
                    {
                        colors[i] = new Color32(vertexColors[i].R, vertexColors[i].G, vertexColors[i].B, vertexColors[i].A);
                    }
                    SetAllVertexColors(colors);
                }
            }
        }

        /// <summary>
        /// Hands the per-frame hook to native code for this mesh.
        /// </summary>
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            OnBeforeRender_private();
        }

        /// <summary>
        /// Returns the IMeshPart instances.
        /// </summary>
        public IEnumerable<IMeshPart> Parts
        {
            get
            {
                // Returns the live list, so it is null before the first CreateMeshPart and after
                // RemoveMesh, and it shows parts added later.
                return parts;
            }
        }

        #region Native Interface
        /// <summary>
        /// Each entry point below is resolved from native code linked into the running program
        /// (__Internal) with the C calling convention; bool parameters and results travel as one
        /// byte (U1). All but four take the native mesh pointer first: the construct call, the
        /// simple-mesh create call and the two hardware-skinning switches take none.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MeshComponent_Construct", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MeshComponent_Construct();

        /// <summary>
        /// A new native scene node holding a simple mesh, for a SimpleMeshComponent to bind to.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MeshComponent_SimpleMeshCreate", CallingConvention = CallingConvention.Cdecl)]
        protected static extern IntPtr SimpleMeshCreate();

        [DllImport("__Internal", EntryPoint = "MeshComponent_BindToNewSceneNodeCube_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_BindToNewSceneNodeCube_private(IntPtr self, IntPtr gameObject);

        [DllImport("__Internal", EntryPoint = "MeshComponent_BindToNewSceneNodeSphere_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_BindToNewSceneNodeSphere_private(IntPtr self, IntPtr gameObject);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetDataID", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MeshComponent_GetDataID(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetDepthTestEnable", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetDepthTestEnable(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetDepthTestEnable", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MeshComponent_GetDepthTestEnable(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetRenderLayer_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetRenderLayer_private(IntPtr self, int value);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetRenderLayer_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetRenderLayer_private(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetStaticallyBatchable_private", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MeshComponent_GetStaticallyBatchable_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool batchSkinnedMesh);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetCastShadow_private", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MeshComponent_GetCastShadow_private(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetCastShadow_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetCastShadow_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetReceiveShadow_private", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MeshComponent_GetReceiveShadow_private(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetReceiveShadow_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetReceiveShadow_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetAnimationSpeed", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetAnimationSpeed(IntPtr self, float value);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetPartCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetPartCount(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetGeometryName", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MeshComponent_GetGeometryName(IntPtr self);

        /// <summary>
        /// Returns an int rather than a bool; CreateMeshPart treats any non-zero value as success.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MeshComponent_InitCustomMesh_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_InitCustomMesh_private(IntPtr self);

        /// <summary>
        /// PrimitiveType and GlitchVertexDescriptor cross by numeric value, so their numbering must
        /// match the native side.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MeshComponent_CreateMeshPart_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_CreateMeshPart_private(IntPtr self, PrimitiveType primitive, int vertexCount, int indexCount, GlitchVertexDescriptor vertexDescriptor, IntPtr material, [MarshalAs(UnmanagedType.U1)] bool dynamicVertex, [MarshalAs(UnmanagedType.U1)] bool dynamicIndex);

        [DllImport("__Internal", EntryPoint = "MeshComponent_RemoveMesh", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_RemoveMesh(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_Clear_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_Clear_private(IntPtr self);

        /// <summary>
        /// dataSize is in bytes, as MeshPart.SetVertices computes it from the element size.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MeshComponent_SetVertexData_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetVertexData_private(IntPtr self, int bufferIndex, IntPtr data, int dataSize);

        /// <summary>
        /// dataSize is in bytes, two per index in both SetIndices overloads.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MeshComponent_SetIndexData_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetIndexData_private(IntPtr self, int bufferIndex, IntPtr data, int dataSize);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetIndexType_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern glitch.video.E_INDEX_TYPE MeshComponent_GetIndexType_private(IntPtr self, int bufferIndex);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetPrimitiveCount_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetPrimitiveCount_private(IntPtr self, int bufferIndex);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetPrimitiveCount_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetPrimitiveCount_private(IntPtr self, int bufferIndex, int value);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetVertexPositionsCount_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetVertexPositionsCount_private(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetVertexPositions_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetVertexPositions_private(IntPtr self, IntPtr data);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetVertexNormals_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetVertexNormals_private(IntPtr self, IntPtr data);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetVertexColors_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetVertexColors_private(IntPtr self, IntPtr data);

        /// <summary>
        /// dataSize is in bytes; SetAllVertexColors passes four per colour.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MeshComponent_SetVertexColors_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetVertexColors_private(IntPtr self, IntPtr data, int dataSize, int mask, glitch.video.E_VERTEX_ATTRIBUTE attribute);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetTrianglesCount_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetTrianglesCount_private(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetTriangles_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetTriangles_private(IntPtr self, IntPtr data);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetIndices_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetIndices_private(IntPtr self, IntPtr data);

        [DllImport("__Internal", EntryPoint = "MeshComponent_IsVertexAttributeShared_private", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MeshComponent_IsVertexAttributeShared_private(IntPtr self, glitch.video.E_VERTEX_ATTRIBUTE attribute1, glitch.video.E_VERTEX_ATTRIBUTE attribute2);

        [DllImport("__Internal", EntryPoint = "MeshComponent_UnsharedVertexAttribute_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_UnsharedVertexAttribute_private(IntPtr self, glitch.video.E_VERTEX_ATTRIBUTE attribute);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetMaterialCount_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetMaterialCount_private(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetMaterial_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MeshComponent_GetMaterial_private(IntPtr self, int bufferIndex);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetMaterial_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetMaterial_private(IntPtr self, int bufferIndex, IntPtr handle);

        [DllImport("__Internal", EntryPoint = "MeshComponent_UpdateBoundingBox", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_UpdateBoundingBox(IntPtr self);

        /// <summary>
        /// The technique modifier string is marshalled as ANSI, the DllImport default when no
        /// CharSet is given.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MeshComponent_SetTechniqueModifierEnable", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetTechniqueModifierEnable(IntPtr self, string techniqueModifier, [MarshalAs(UnmanagedType.U1)] bool enable);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetVertexCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetVertexCount(IntPtr self, int partIdx);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetTriangleCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetTriangleCount(IntPtr self, int partIdx);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetIndexCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetIndexCount(IntPtr self, int partIdx);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetIsBillboard", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MeshComponent_GetIsBillboard(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetSkinned", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MeshComponent_GetSkinned(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetBoneCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetBoneCount(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_AttachSkeleton", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_AttachSkeleton(IntPtr self, IntPtr skeletonRoot);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetComputeBoundingBoxFromBones", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetComputeBoundingBoxFromBones(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetSkinningEnabled", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetSkinningEnabled(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool enable);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetBufferCount", CallingConvention = CallingConvention.Cdecl)]
        private static extern int MeshComponent_GetBufferCount(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetVertexBufferHandlePtr", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MeshComponent_GetVertexBufferHandlePtr(IntPtr self, int partIdx);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetIndexBufferHandlePtr", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr MeshComponent_GetIndexBufferHandlePtr(IntPtr self, int partIdx);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetVertexBufferSize", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint MeshComponent_GetVertexBufferSize(IntPtr self, int partIdx);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetVertexBufferStride", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint MeshComponent_GetVertexBufferStride(IntPtr self, int partIdx);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetIndexBufferSize", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint MeshComponent_GetIndexBufferSize(IntPtr self, int partIdx);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetVertexAttributesMask", CallingConvention = CallingConvention.Cdecl)]
        private static extern uint MeshComponent_GetVertexAttributesMask(IntPtr self, int partIdx);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetEnableHardwareSkinning", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MeshComponent_GetEnableHardwareSkinning();

        /// <summary>
        /// Takes no mesh pointer, so it does not act on any one mesh.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MeshComponent_SetEnableHardwareSkinning", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetEnableHardwareSkinning([MarshalAs(UnmanagedType.U1)] bool enable);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetTransformSceneNodePulseDirty", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetTransformSceneNodePulseDirty(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool dirty);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetTransformSceneNodePulseDirty", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MeshComponent_GetTransformSceneNodePulseDirty(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_GetTransformSceneNodeDirty", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool MeshComponent_GetTransformSceneNodeDirty(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetTransformSceneNodeIsNeverDirty", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetTransformSceneNodeIsNeverDirty(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool isNeverDirty);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetTransformSceneNodeActive", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetTransformSceneNodeActive(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool active);

        [DllImport("__Internal", EntryPoint = "MeshComponent_UpdateCachedTransformation", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_UpdateCachedTransformation(IntPtr self);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetAutomaticCulling", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetAutomaticCulling(IntPtr self, glitch.scene.E_CULLING_TYPE cullingType);

        [DllImport("__Internal", EntryPoint = "MeshComponent_SetupHardwareSkinning_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetupHardwareSkinning_private(IntPtr self, int meshBufferIdx);

        [DllImport("__Internal", EntryPoint = "MeshComponent_Warmup_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_Warmup_private(IntPtr self, glitch.video.E_PIXEL_FORMAT colorPixelFormat, glitch.video.E_ANTIALIASING_SETTING aaSetting);

        [DllImport("__Internal", EntryPoint = "MeshComponent_OnBeforeRender_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_OnBeforeRender_private(IntPtr self);

        /// <summary>
        /// Takes the box by address; SetBoundingBox_private pins a boxed copy to supply it.
        /// </summary>
        [DllImport("__Internal", EntryPoint = "MeshComponent_SetBoundingBox_private", CallingConvention = CallingConvention.Cdecl)]
        private static extern void MeshComponent_SetBoundingBox_private(IntPtr self, IntPtr boundingBox);

        /// <summary>
        /// The native mesh: set once by ConstructNative (InitSelf), read by the wrappers below.
        /// </summary>
        private IntPtr nativeObject_
        {
            // Reads the pointer kept through the INativeReference interface; AssertValid treats
            // zero as not yet set.
            get { return ((INativeReference)this).Self; }
            // Setting hands the pointer to InitSelf instead of storing it in this class.
            set { InitSelf(value); }
        }

        /// <summary>
        /// The native mesh, as another component's native call takes it (a planar shadow's occluder).
        /// </summary>
        public IntPtr Native
        {
            // NoInlining keeps this getter a real method call rather than letting the JIT inline
            // it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return nativeObject_; }
        }

        protected override void ConstructNative()
        {
          // The new native mesh pointer is stored through InitSelf, and every wrapper below reads
          // it back through nativeObject_.
          nativeObject_ = MeshComponent_Construct();
        }

        protected void BindToNewSceneNodeCube_private(IntPtr gameObject)
        {
          MeshComponent_BindToNewSceneNodeCube_private(nativeObject_, gameObject);
        }

        protected void BindToNewSceneNodeSphere_private(IntPtr gameObject)
        {
          MeshComponent_BindToNewSceneNodeSphere_private(nativeObject_, gameObject);
        }

        public string DataID
        {
          get
          {
            // Native text is copied into a managed string as ANSI; a zero pointer gives null.
            return Marshal.PtrToStringAnsi(MeshComponent_GetDataID(nativeObject_));
          }
        }

        [TemplateIgnore(true)]
        [System.ComponentModel.Browsable(false)]
        public bool DepthTestEnable
        {
          // Write-only and hidden from property grids by Browsable(false); the value goes straight
          // to native code.
          set
          {
            MeshComponent_SetDepthTestEnable(nativeObject_, value);
          }
        }

        /// <summary>
        /// The render-layer flags of the mesh, kept by native code and read again on each get.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public RenderLayer RenderLayer
        {
          get
          {
            // Builds a new RenderLayer from the native int on each read, so changing the returned
            // value has no effect until it is assigned back.
            return new RenderLayer(MeshComponent_GetRenderLayer_private(nativeObject_));
          }
          set
          {
            // Only the Flags int reaches native code.
            MeshComponent_SetRenderLayer_private(nativeObject_, value.Flags);
          }
        }

        protected void SetCastShadow_private(bool value)
        {
          MeshComponent_SetCastShadow_private(nativeObject_, value);
        }

        protected void SetReceiveShadow_private(bool value)
        {
          MeshComponent_SetReceiveShadow_private(nativeObject_, value);
        }

        public int BufferCount
        {
          get
          {
            // Counted by native code on each read, under the part-count entry point.
            return MeshComponent_GetPartCount(nativeObject_);
          }
        }

        public bool IsBillboard
        {
          get
          {
            return MeshComponent_GetIsBillboard(nativeObject_);
          }
        }

        public bool Skinned
        {
          get
          {
            return MeshComponent_GetSkinned(nativeObject_);
          }
        }

        public void RemoveMesh()
        {
          MeshComponent_RemoveMesh(nativeObject_);
          // The parts went with the mesh; the next part makes a new custom mesh.
          firstPart = false;
          // Parts now returns null until the next CreateMeshPart creates a new list.
          parts = null;
          // The next GetMaterial re-reads the native materials, while listeners are not told of
          // this drop.
          ClearMaterialCache(false);
        }

        protected void Clear_private()
        {
          MeshComponent_Clear_private(nativeObject_);
        }

        protected void SetVertexData_private(int bufferIndex, IntPtr data, int dataSize)
        {
          MeshComponent_SetVertexData_private(nativeObject_, bufferIndex, data, dataSize);
        }

        protected void SetIndexData_private(int bufferIndex, IntPtr data, int dataSize)
        {
          MeshComponent_SetIndexData_private(nativeObject_, bufferIndex, data, dataSize);
        }

        /// <summary>
        /// The type of the indices that the part's native buffer holds.
        /// </summary>
        protected glitch.video.E_INDEX_TYPE GetIndexType(int bufferIndex)
        {
          return MeshComponent_GetIndexType_private(nativeObject_, bufferIndex);
        }

        protected void SetPrimitiveCount_private(int bufferIndex, int value)
        {
          MeshComponent_SetPrimitiveCount_private(nativeObject_, bufferIndex, value);
        }

        protected void SetVertexColors_private(IntPtr data, int dataSize, int mask, glitch.video.E_VERTEX_ATTRIBUTE attribute)
        {
          MeshComponent_SetVertexColors_private(nativeObject_, data, dataSize, mask, attribute);
        }

        protected void UnsharedVertexAttribute_private(glitch.video.E_VERTEX_ATTRIBUTE attribute)
        {
          MeshComponent_UnsharedVertexAttribute_private(nativeObject_, attribute);
        }

        protected void SetMaterial_private(int bufferIndex, IntPtr handle)
        {
          MeshComponent_SetMaterial_private(nativeObject_, bufferIndex, handle);
        }

        public void UpdateBoundingBox()
        {
          MeshComponent_UpdateBoundingBox(nativeObject_);
        }

        public void SetTechniqueModifierEnable(string techniqueModifier, bool enable)
        {
          MeshComponent_SetTechniqueModifierEnable(nativeObject_, techniqueModifier, enable);
        }

        public void SetTexCoordScaleOffset(int partIdx, int unit, Vector4 scaleOffset)
        {
          AssertValid();
        }

        /// <summary>
        /// The native mesh must exist (ConstructNative ran) before a wrapper uses it.
        /// </summary>
        void AssertValid()
        {
          // Checked in debug builds only.
          Debug.Assert(nativeObject_ != IntPtr.Zero);
        }

        public void AttachSkeleton(IntPtr skeletonRoot)
        {
          MeshComponent_AttachSkeleton(nativeObject_, skeletonRoot);
        }

        public void SetComputeBoundingBoxFromBones(bool value)
        {
          MeshComponent_SetComputeBoundingBoxFromBones(nativeObject_, value);
        }

        public void SetSkinningEnabled(bool enable)
        {
          MeshComponent_SetSkinningEnabled(nativeObject_, enable);
        }

        public static bool EnableHardwareSkinning
        {
          set
          {
            // Static and without a mesh pointer, so it does not act on this mesh alone.
            MeshComponent_SetEnableHardwareSkinning(value);
          }
        }

        /// <summary>
        /// The native mesh object this component wraps, as the static batching hands it on.
        /// </summary>
        public IntPtr GetMeshWrapper()
        {
          // Returns the same pointer as Native.
          return nativeObject_;
        }

        /// <summary>
        /// Whether the static batching may draw the mesh in a batch (an archive root turns it on
        /// for the meshes under it).
        /// </summary>
        public bool CanBatch { get; set; }

        /// <summary>
        /// The batch that the static batching draws the mesh in; null while it is drawn on its own.
        /// </summary>
        public StaticBatch StaticBatch { get; set; }

        /// <summary>
        /// The segments that the static batching made of this mesh's parts, by part index.
        /// </summary>
        public int[] BatchSegments { get; private set; } = new int[0];

        /// <summary>
        /// The static batching made a segment of one of this mesh's parts.
        /// </summary>
        public void System_SegmentCreated(int partIdx, int segmentHandle)
        {
          // Grows the array to partIdx + 1 when it is too short, e.g. length 0 and partIdx 2 give
          // length 3 with entries 0 and 1 left at 0, so parts may report in any order; a negative
          // partIdx skips the growth and throws on the store.
          if (BatchSegments.Length <= partIdx)
          {
            // A property cannot be passed by ref, so Resize works on a local copy of the reference
            // and the result is assigned back.
            int[] segments = BatchSegments;
            Array.Resize(ref segments, partIdx + 1);
            BatchSegments = segments;
          }
          // A later call for the same part overwrites the earlier handle.
          BatchSegments[partIdx] = segmentHandle;
        }

        /// <summary>
        /// The batching's update of a batched mesh: its transformation and bounding box follow its
        /// object.
        /// </summary>
        public void System_Update()
        {
          UpdateCachedTransformation();
          UpdateBoundingBox();
        }

        public void SetTransformSceneNodePulseDirty(bool dirty)
        {
          MeshComponent_SetTransformSceneNodePulseDirty(nativeObject_, dirty);
        }

        public void SetTransformSceneNodeIsNeverDirty(bool isNeverDirty)
        {
          MeshComponent_SetTransformSceneNodeIsNeverDirty(nativeObject_, isNeverDirty);
        }

        public void SetTransformSceneNodeActive(bool active)
        {
          MeshComponent_SetTransformSceneNodeActive(nativeObject_, active);
        }

        public void UpdateCachedTransformation()
        {
          MeshComponent_UpdateCachedTransformation(nativeObject_);
        }

        public void SetAutomaticCulling(glitch.scene.E_CULLING_TYPE cullingType)
        {
          MeshComponent_SetAutomaticCulling(nativeObject_, cullingType);
        }

        protected void SetupHardwareSkinning_private(int meshBufferIdx)
        {
          MeshComponent_SetupHardwareSkinning_private(nativeObject_, meshBufferIdx);
        }

        protected void Warmup_private(glitch.video.E_PIXEL_FORMAT colorPixelFormat, glitch.video.E_ANTIALIASING_SETTING aaSetting)
        {
          MeshComponent_Warmup_private(nativeObject_, colorPixelFormat, aaSetting);
        }

        protected void OnBeforeRender_private()
        {
          MeshComponent_OnBeforeRender_private(nativeObject_);
        }

        protected void SetBoundingBox_private(AxisBox3 boundingBox)
        {
          // GCHandle.Alloc boxes the struct, so native code reads a pinned copy and later changes
          // to boundingBox never reach it; the copy is unpinned right after the call returns.
          GCHandle handle = GCHandle.Alloc(boundingBox, GCHandleType.Pinned);
          MeshComponent_SetBoundingBox_private(nativeObject_, handle.AddrOfPinnedObject());
          handle.Free();
        }


        #endregion

        /// <summary>
        /// The material component that stands for this mesh's material; a material component
        /// applied to an object of this mesh's subtree rebinds through it.
        /// </summary>
        public IColladaNodeComponent MaterialOverride { get; set; }

        /// <summary>
        /// The material of the mesh's first buffer; null while it has none.
        /// </summary>
        public Material Material
        {
            // With no buffers it returns null instead of letting GetMaterial(0) throw; a buffer
            // without material also yields null through GetMaterial.
            get { return MaterialCount > 0 ? GetMaterial(0) : null; }
            set
            {
                // The event is suppressed here and raised once by ClearMaterialCache, which also
                // drops the stale cache; a null value sets a zero handle.
                SetMaterial(0, value != null ? value.Handle : IntPtr.Zero, false);
                ClearMaterialCache();
            }
        }

        /// <summary>
        /// Wrapper last built by MaterialInstance; reused as long as its Handle still equals that
        /// of buffer 0's material.
        /// </summary>
        MaterialInstance materialInstance;

        /// <summary>
        /// The mesh's own instance of its first buffer's material: the first time it is asked for,
        /// a clone that keeps the parameter values is made and set on the mesh (see
        /// OverrideMaterial), so what is set on it reaches no other mesh; null while the mesh has
        /// no material.
        /// </summary>
        public MaterialInstance MaterialInstance
        {
            get
            {
                // Reading Material may rebuild the whole material cache.
                Material material = Material;
                if (material == null)
                    return null;
                // A new clone is made on first use, or whenever the stored instance's Handle no
                // longer equals the handle of buffer 0's current material.
                if (materialInstance == null || materialInstance.Handle != material.Handle)
                {
                    // OverrideMaterial clones with parameter values kept, sets the clone on buffer
                    // 0 and drops the cache, raising OnMaterialsChanged.
                    OverrideMaterial(material.Name, material, true);
                    // Material is read again rather than reusing the local above, so the wrapper
                    // is built on the clone that was just set.
                    materialInstance = new MaterialInstance(Material);
                }
                return materialInstance;
            }
        }

    }
}
