using System;
using System.Runtime.InteropServices;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    // A Query of Navmesh(or A* Pathfinding) is a common component
    [ComponentAttribute("AI/Navigation/Navigation Query")]
    public class NavQueryComponent : Component, IDisposable, INativeReference
    {
        #region Dispose pattern

        private bool isEditMode;

        [TemplateIgnore]
        private IntPtr self;

        private Action disposingHandlers;

        private bool autoDestroy;

        private bool disposed;

        protected event Action Disposing
        {
            add { disposingHandlers += value; }
            remove { disposingHandlers -= value; }
        }

        /// <summary>
        /// Takes ownership of a native handle. CloseHandle later destructs it, and autoDestroy
        /// decides whether Dispose also calls Destroy on the engine side.
        /// </summary>
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            this.autoDestroy = autoDestroy;
            self = _self;

            isEditMode = true;
        }

        /// <summary>
        /// Zeroing the handle after destructing makes a repeated call skip the native destructor. A
        /// handle that is already IntPtr.Zero is never passed to native code.
        /// </summary>
        private void CloseHandle()
        {
            if (self != IntPtr.Zero)
            {
                NavQueryComponent_Destruct(self);
            }

            self = IntPtr.Zero;
        }
        void IDisposable.Dispose()
        {
            Dispose();
        }
        /// <summary>
        /// Order matters. Disposing handlers run while the native handle is still valid, then
        /// Destroy, then the handle is released. Clearing the handlers means each one runs at most
        /// once.
        /// </summary>
        public void Dispose()
        {
            if (disposingHandlers != null)
                disposingHandlers();
            disposingHandlers = null;

            // Only call when destroy an object when it has no relation with engine processing, or need to delete when it ends a frame.
            if (autoDestroy)
            {
                Destroy();
            }

            CloseHandle();

            // .net gabarage collector will call unmanaged allocator or not automatically depends on whether there is a destructor or not.
            // so it's not a good pratice to call finalize is our code
            // however, suppress finalize still can improve performance of gc, it should be used carefully
            GC.SuppressFinalize(this);

            disposed = true;

            // Runs with true only after the native handle is closed and disposed is set, so
            // overrides must not use the handle.
            Dispose2(true);
        }
        
        protected virtual void Dispose2(bool disposing)
        {
            if (!disposing)
            {
                return;
            }
        }

        #endregion

        #region PInvokes

        /// <summary>
        /// "__Internal" resolves these functions from the running executable rather than from a
        /// separate native library.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void NavQueryComponent_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr NavQueryComponent_Construct();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void NavQueryComponent_SetNavMesh(IntPtr self, IntPtr navMeshComponent);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void NavQueryComponent_SetIncludeFlags(IntPtr self, int areaFlag);
   
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void NavQueryComponent_SetAreaCost(IntPtr self, int areaType, float cost);

        /// <summary>
        /// U1 reads the native return as a one-byte bool. Without it the marshaller would expect a
        /// four-byte BOOL.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool NavQueryComponent_ComputePath(IntPtr self, IntPtr start, IntPtr end, IntPtr extents, IntPtr polyWeights);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool NavQueryComponent_ComputePath0(IntPtr self, IntPtr start, IntPtr end, int flag, IntPtr extents, IntPtr polyWeights);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int NavQueryComponent_GetPathPointCount(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void NavQueryComponent_GetPathPoints(IntPtr self, IntPtr pathPoints);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void NavQueryComponent_GetPathPointAreas(IntPtr self, IntPtr pathPointAreas);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void NavQueryComponent_GetNextPosition(IntPtr self, IntPtr currentPosition, float distance, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern void NavQueryComponent_GetPointByIndex(IntPtr self, int i, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int NavQueryComponent_GetCurrentPathPolyByIndex(IntPtr self, int i);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        private static extern int NavQueryComponent_GetCurrentPathPolyCount(IntPtr self);


        #endregion

        #region Properties
        
        [TemplateIgnore]
        public bool ShowDebug
        {
            set
            {
            }
        }

        [TemplateIgnore]
        IntPtr INativeReference.Self { get { return self; } }

        #endregion

        #region Engine Interface

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            ConstructNative();
            // The query searches the world's nav mesh, as the nav mesh blockers take it.
            if (NavMeshComponent.GlobalNavMesh != null)
                SetNavMesh(((INativeReference)NavMeshComponent.GlobalNavMesh).Self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void disposeWeights()
        { }

        #endregion


        #region Interface

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
            // The handle returned here is owned by this component and freed only in CloseHandle.
            InitSelf(NavQueryComponent_Construct());
        }

        // NavQuery accept nvMesh to compute paths.
        public void SetNavMesh(IntPtr navMeshComponent)
        {
            // Passes self as is, so calls made before OnCreate or after Dispose hand IntPtr.Zero
            // to native code.
            NavQueryComponent_SetNavMesh(self, navMeshComponent);
        }

        public void SetIncludeFlags(int areaFlag)
        {
            NavQueryComponent_SetIncludeFlags(self, areaFlag);
        }

        public void SetAreaCost(int areaType, float cost)
        {
          NavQueryComponent_SetAreaCost(self, areaType, cost);
        }

        // Path from start to end (Vector3s) over the nav mesh; extents is how far off the mesh its ends may lie
        public bool ComputePath(IntPtr start, IntPtr end, IntPtr extents, IntPtr polyWeights)
        {
            return NavQueryComponent_ComputePath(self, start, end, extents, polyWeights);
        }

        // Speed of the agent moving along the paths (units a second)
        public float Speed { get; set; }

        // Distance from the position to the static terrain (the level's nav mesh): 0 on it
        public float DistanceToStaticTerrain(Vector3 position)
        {
            NavMeshComponent navMesh = NavMeshComponent.GlobalNavMesh;
            return navMesh == null ? float.MaxValue : Vector3.Distance(NavMeshComponent.ProjectPointOnNavMesh(navMesh, position), position);
        }

        // Path from start to end over the nav mesh, each end on the mesh above or below it
        public unsafe bool ComputePath(Vector3 start, Vector3 end)
        {
            return ComputePath((IntPtr)(&start), (IntPtr)(&end), IntPtr.Zero, IntPtr.Zero);
        }

        // Number of points of the last path, for GetPathPoints
        public int GetPathPointCount()
        {
            return NavQueryComponent_GetPathPointCount(self);
        }

        //POINT START TO End
        public void GetPathPoints(IntPtr pathPoints)
        {
            NavQueryComponent_GetPathPoints(self, pathPoints);
        }

        //Corresponding areas of the points
        public void GetPathPointAreas(IntPtr pathPointAreas)
        {
            NavQueryComponent_GetPathPointAreas(self, pathPointAreas);
        }
            
        #endregion
    }
}
