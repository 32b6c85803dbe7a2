/*
 * Wraps a native visibility-set object for managed code: the handle kept in self is the first
 * argument of every native entry point, and the calls load and unload a database, set the view,
 * read back the view box and ask whether scene nodes are visible. The handle is bound through
 * InitHandle and InitSelf and released once through Dispose, which runs Disposing handlers before
 * the native destructor. Alongside it, managed state tracks dynamic objects in a dictionary keyed
 * by their bounds source, plus two culling grids whose objects UpdateDynamics marks visible or
 * hidden. A debug flag draws the view box before rendering. ColumnName is a separate attribute
 * carrying a name and an optional default value.
 */
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    [Component("Visibility/Manager", true), KeepInHeadlessMode(false)]
    public partial class PvsManager : Component, IDisposable, INativeReference, Ixtarex.Aspects.IFastAccess
    {
        private IReadOnlyDictionary<string, string> m_MetaData;            // map of all meta data defined in the pvs
        /// <summary>
        /// Off by default. While it is true, OnBeforeRender asks the native side for the view box
        /// every frame and draws it in white.
        /// </summary>
        private bool m_ShowViewBox = false;

        /// <summary>
        /// UpdateDynamics walks these grids. The second item of each entry is the object, and only
        /// objects that are IPvsCullable are updated.
        /// </summary>
        private CullingGrid dynamicGrid;
        private CullingGrid characterGrid;

        /// <summary>
        /// Cell edge lengths for the two grids are fixed here. VisibleSetModule keeps its own
        /// settable values, with the same defaults of 2 and 4.
        /// </summary>
        private const float charactersCellSize = 2;
        private const float dynamicsCellSize = 4;

        /// <summary>
        /// The int values (Static 0, Dynamic 1, Character 2, Metadata 3) are sent to the native
        /// side as the part argument of the scene-node visibility query. Reordering the members
        /// would change the numbers sent.
        /// </summary>
        public enum VisibleSetObjectType : int
        {
            Static,
            Dynamic,
            Character,
            Metadata,
        }

        public partial class ObjectInfo : IEquatable<ObjectInfo>
        {
            /// <summary>
            /// Both fields are written from outside only through the write-only properties below.
            /// The index also takes part in Equals.
            /// </summary>
            bool visible = false;
            ushort index = 0;
            /// <summary>
            /// The box is built from the two given corners. The entry starts hidden until Visible
            /// is set.
            /// </summary>
            public ObjectInfo(VisibleSetObjectType objectType, Vector3 axisBoxP1, Vector3 axisBoxP2, ushort index)
            {
                this.Type = objectType;
                this.Box = new AxisBox3(axisBoxP1, axisBoxP2);
                this.index = index;
                visible = false;
            }

            /// <summary>
            /// Whether it is visible or not
            /// </summary>
            public bool Visible { set { visible = value; } }

            /// <summary>
            /// Index in list
            /// </summary>
            public ushort Index { set { index = value; } }

            /// <summary>
            /// Type of object
            /// </summary>
            public VisibleSetObjectType Type { get; private set; }

            public AxisBox3 Box { get; private set; }

            /// <summary>
            /// The same entry of the set: same type and index.
            /// </summary>
            public bool Equals(ObjectInfo other)
            {
                // Box and visibility are not compared, so two entries with different bounds but
                // the same type and index are equal.
                return other != null && Type == other.Type && index == other.index;
            }
        }

        /// <summary>
        /// The view box as the native side writes it: its two corners.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct ViewBox3_ret
        {
            /// <summary>
            /// The two corners are laid out in sequence, so the native side can write min and then
            /// max into one buffer of Marshal.SizeOf bytes.
            /// </summary>
            public Vector3 pMin;
            public Vector3 pMax;
        }

        [TemplateIgnore(true)]
        private nint self;
        /// <summary>
        /// Handlers registered through the Disposing event. Dispose2 runs them once, before the
        /// native object is destroyed.
        /// </summary>
        private Action disposing;
        /// <summary>
        /// When false, disposal only forgets the handle and leaves the native object alive.
        /// InitSelf sets it.
        /// </summary>
        private bool autoDestroy = true;
        /// <summary>
        /// Makes Dispose2 do its work only once. Restore clears it when a handle is bound again.
        /// </summary>
        private bool disposed = false;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public PvsManager() { }

        /// <summary>
        /// The visibility manager of the active world (GameApplication.PvsManager).
        /// </summary>
        public static PvsManager Instance
        {
            // The manager is looked up through the application instance on every read, so it
            // follows whichever manager the application holds at that moment.
            get { return GameApplication.Instance.PvsManager; }
        }

        #region wrappers for native methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadDatabase(string fileName)
        {
            // Passes the handle and the file name to the native loader.
            PvsManager_LoadDatabase_private(self, fileName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnloadDatabase()
        {
            PvsManager_UnloadDatabase_private(self);
        }
        #endregion

        #region Host to C++ methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            // Reading ViewBox costs an unmanaged allocation and a native call, so it is done only
            // while the flag is on.
            if (m_ShowViewBox)
            {
                AxisBox3 viewBox = ViewBox;
                DrawDebug.DrawAABB(viewBox.Min, viewBox.Max, Color.White);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void World_AnyObjectAdded(GameObjectListItemArgs e)
        {
        }

        #endregion Host to C++ methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitHandle(nint handle)
        {
            // autoDestroy keeps its default of true, so a later Dispose also destroys the native
            // object.
            InitSelf(handle);
        }

        /// <summary>
        /// Binds the Collada root to the PVS
        /// </summary>
        /// <param name="gameObject"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BindColladaRoot(GameObject gameObject)
        {
            // The game object's own handle goes to the native side as the root scene node, and its
            // name goes as the Collada id.
            BindColladaRoot_private(gameObject.Self, gameObject.Name);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void BindSceneColladaRoots()
        {
        }

        /// <summary>
        /// Updates the Dynamics
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateDynamics()
        {
            // Update Visible Dynamics
            foreach (var obj in dynamicGrid.Objects.Select(x => x.Item2).OfType<IPvsCullable>() .Where(h => h != null))
            {
                // The native set is asked about each object's node handle with part Dynamic. The
                // answer replaces the object's previous visibility.
                if (obj != null) obj.CullableVisible = PvsManager_IsSceneNodeVisible_private(self, obj.CullableNode.Self, (int)VisibleSetObjectType.Dynamic);
            }

            // Update Visible Characters
            foreach (var obj in characterGrid.Objects.Select(x => x.Item2).OfType<IPvsCullable>())
            {
                // Same query as above, but with part Character for the character grid.
                if (obj != null) obj.CullableVisible = PvsManager_IsSceneNodeVisible_private(self, obj.CullableNode.Self, (int)VisibleSetObjectType.Character);
            }
        }

        /// <summary>
        /// The object joins the set's dynamic objects as the given type, with its bounding box of
        /// now; a second call changes its type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetDynamicObjectVisibility(IBounded bounded, VisibleSetObjectType type)
        {
            // Null is ignored instead of being used as a key, which a Dictionary would reject with
            // an exception.
            if (bounded == null)
                return;
            // The box is read once here. Later moves of the object do not change the stored entry.
            AxisBox3 box = bounded.WorldBoundingBox;
            // The index is the dictionary size at call time. A first object gets 0 and a second
            // gets 1; calling again for the first replaces its entry with index 2, because the
            // count already includes it.
            dynamicObjects[bounded] = new ObjectInfo(type, box.Min, box.Max, (ushort)dynamicObjects.Count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveDynamicObject(IBounded bounded)
        {
            // Removing an object that is not in the set does nothing. The indices of the remaining
            // entries are not renumbered.
            if (bounded != null)
                dynamicObjects.Remove(bounded);
        }

        /// <summary>
        /// Keys are compared by the key type's equality (by reference unless overridden), so each
        /// bounded object has at most one entry.
        /// </summary>
        private readonly Dictionary<IBounded, ObjectInfo> dynamicObjects = new Dictionary<IBounded, ObjectInfo>();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateObjectsInfo()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateObjectsVisibility()
        {
        }

        [Browsable(false)]
        public AxisBox3 ViewBox
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // A zeroed struct is written into the buffer first, so its bytes are defined
                // before the native call fills in both corners.
                ViewBox3_ret viewBox3_ret = new ViewBox3_ret();
                nint buffer = Marshal.AllocHGlobal(Marshal.SizeOf(viewBox3_ret));
                Marshal.StructureToPtr(viewBox3_ret, buffer, false);
                PvsManager_GetViewBox_private(self, buffer);
                // The struct is read back before FreeHGlobal. Reading it after the buffer is freed
                // would touch released memory.
                viewBox3_ret = (ViewBox3_ret)Marshal.PtrToStructure(buffer, typeof(ViewBox3_ret));
                Marshal.FreeHGlobal(buffer);
                return new AxisBox3(viewBox3_ret.pMin, viewBox3_ret.pMax);
            }
        }

        /// <summary>
        /// Only this class can replace the map. Callers keep seeing the same reference until it
        /// does.
        /// </summary>
        public IReadOnlyDictionary<string, string> MetaData
        {
            get { return m_MetaData; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                m_MetaData = value;
                return;
            }
        }

        public bool ShowViewBox
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { m_ShowViewBox = value; }
        }

        /// <summary>
        /// The enum is cast to int and sent straight to the native side through Mode_private. No
        /// managed copy is kept.
        /// </summary>
        public VisibilityMode Mode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { Mode_private = (int)value; }
        }

        /// <summary>
        /// Implemented explicitly, so the raw handle is reachable only through INativeReference.
        /// </summary>
        [TemplateIgnore(true)]
        nint INativeReference.Self
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return self; }
        }

        List<ObjectInfo> objects = new List<ObjectInfo>();

        #region Implementation of IDestructible

        /// <summary>
        /// Called when destroying, just before calling the destructor
        /// </summary>
        protected event Action Disposing
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add
            {
                // Handlers added after disposal are never invoked, because Dispose2 does its work
                // only once.
                disposing += value;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {
                disposing -= value;
            }
        }

        /// <summary>
        /// Restore runs first, so a wrapper that was disposed earlier becomes live again with the
        /// new handle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(nint _self, bool autoDestroy = true)
        {
            Restore();
            self = _self;
            this.autoDestroy = autoDestroy;
        }

        /// <summary>
        /// A handle bound again makes the wrapper live: it is no longer disposed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Restore()
        {
            disposed = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            // Closing the handle is the same as a full Dispose.
            Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
        }

        /// <summary>
        /// Calls Dispose2(true) and calls GC.SuppressFinalize.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            // Later calls return here, so the handlers run and the native destructor is called at
            // most once for each bound handle.
            if (disposed) return;
            disposed = true;
            // Handlers run while self is still set, so they can still reach the native object.
            this.disposing?.Invoke();
            if (autoDestroy && self != 0) PvsManager_Destruct(self);
            // The handle is cleared whether or not the native object was destroyed, so later
            // wrapper calls pass zero.
            self = 0;
        }
        #endregion

        /// <summary>
        /// wrapper for DLL call with friendlier name
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UnloadDatabase_private()
        {
            PvsManager_UnloadDatabase_private(self);
        }

        /// <summary>
        /// Calculates and builds all the cells for the current scene using the current view 
        /// </summary>
        /// <param name="position">The current view position</param>
        /// <param name="fromDirection">The current view direction</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetView(Ixtarex.Engine.Vector3 position, Ixtarex.Engine.Vector3 fromDirection)
        {
            // Each vector is copied into its own unmanaged buffer because the native function
            // takes pointers. Both buffers are freed after the call returns.
            nint positionBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(position));
            nint directionBuffer = Marshal.AllocHGlobal(Marshal.SizeOf(fromDirection));
            Marshal.StructureToPtr(position, positionBuffer, false);
            Marshal.StructureToPtr(fromDirection, directionBuffer, false);
            PvsManager_SetView(self, positionBuffer, directionBuffer);
            Marshal.FreeHGlobal(positionBuffer);
            Marshal.FreeHGlobal(directionBuffer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void BindColladaRoot_private(nint rootSceneNodeHandle, string colladaId)
        {
            PvsManager_BindColladaRoot_private(self, rootSceneNodeHandle, colladaId);
        }

        /// <summary>
        ///  Sets the pvs handles within the batchmesh
        /// </summary>
        /// <param name="meshComponentPtr"> Pointer to the mesh component </param>
        /// <param name="batchMeshPtr"> Pointer to the batch mesh</param>
        /// <param name="segmentHandles">Pointer to the segment handles</param>
        /// <param name="count">Amount of elements inside the segmentHandles</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPvsHandles(nint meshComponentPtr, nint batchMeshPtr, nint segmentHandles, int count)
        {
            PvsManager_SetPvsHandles(self, meshComponentPtr, batchMeshPtr, segmentHandles, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void GetAllObjectsVisibility_private(nint array)
        {
            int capacity = PvsManager_GetTotalObjectsCount(self);
            // When the count is zero or less, the native copy is skipped and the caller's array is
            // left untouched.
            if (capacity > 0)
            {
                PvsManager_GetAllObjectsVisibility_private(self, array);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void GetAllObjectsInformation_private(nint objectType, nint axisBoxVecs)
        {
            PvsManager_GetAllObjectsInformation_private(self, objectType, axisBoxVecs);
        }

        protected int Mode_private
        {
            // The value goes to the native side at once. There is no managed copy behind it.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { PvsManager_SetMode_private(self, value); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Only one token is recognised and any other is ignored. value must be a boxed bool,
            // or the cast throws.
            switch (token)
            {
                case 0x5016D4:
                {
                    ShowViewBox = (bool)value;
                    break;
                }
            }
        }
        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Each entry point is resolved from the process itself ("__Internal") with the C calling
        /// convention, and each takes the handle first.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("__Internal", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, EntryPoint = "PvsManager_Destruct")]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static extern void PvsManager_Destruct(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PvsManager_LoadDatabase_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool PvsManager_LoadDatabase_private(nint self, string fileName);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PvsManager_UnloadDatabase_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PvsManager_UnloadDatabase_private(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PvsManager_SetView(nint self, nint position, nint fromDirection);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int PvsManager_GetTotalObjectsCount(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int PvsManager_GetVisibleObjectsCountFrom(nint self, nint position);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int PvsManager_GetTotalNodesCount(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int PvsManager_GetVisibleNodesCountFrom(nint self, nint position);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int PvsManager_GetTotalPolygonsCount(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int PvsManager_GetVisiblePolygonsCountFrom(nint self, nint position);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PvsManager_GetViewBox_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PvsManager_GetViewBox_private(nint self, nint ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PvsManager_GetMode_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int PvsManager_GetMode_private(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PvsManager_SetMode_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PvsManager_SetMode_private(nint self, int mode);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PvsManager_BindColladaRoot_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PvsManager_BindColladaRoot_private(nint self, nint rootSceneNodeHandle, string colladaId);

        /// <summary>
        /// part carries a VisibleSetObjectType value as an int. The result comes back as a one-byte
        /// bool.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PvsManager_IsSceneNodeVisible_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool PvsManager_IsSceneNodeVisible_private(nint self, nint sceneNode, int part);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PvsManager_SetPvsHandles(nint self, nint meshComponentPtr, nint batchMeshPtr, nint segmentHandles, int count);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PvsManager_GetObjectColladaId_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint PvsManager_GetObjectColladaId_private(nint self, int pvsObjectId);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PvsManager_GetObjectNodeId_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint PvsManager_GetObjectNodeId_private(nint self, int pvsObjectId);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PvsManager_GetAllObjectsVisibility_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PvsManager_GetAllObjectsVisibility_private(nint self, nint array);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PvsManager_GetAllObjectsVisibility_private0")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern nint PvsManager_GetAllObjectsVisibility_private0(nint self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "PvsManager_GetAllObjectsInformation_private")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void PvsManager_GetAllObjectsInformation_private(nint self, nint objectType, nint axisBoxVecs);
    }

    /// <summary>
    /// Attribute holding a column name and, through the second constructor, a default value. With
    /// the first constructor, DefaultValue stays null.
    /// </summary>
    public class ColumnName : Attribute
    {
        public string Name
        {
            get; private set;
        }
        public object DefaultValue { get; private set; }
        public ColumnName(string name)
        {
            this.Name = name;
        }
        public ColumnName(string name, object defaultValue)
        {
            this.Name = name; this.DefaultValue = defaultValue;
        }
    }
}
