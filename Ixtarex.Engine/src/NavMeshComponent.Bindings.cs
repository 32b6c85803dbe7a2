/*
 * Wraps one native nav mesh object whose pointer sits in self: ConstructNative creates it and
 * InitSelf stores it, and almost every method then forwards that pointer, with caller-owned
 * buffers or stack addresses, to a native export. The finalizer, Dispose, IDisposable.Dispose and
 * Dispose2 all end in CloseHandle, which destroys the native object at most once and then raises
 * Disposing. Methods that take an IntPtr write into memory the caller must size beforehand, from
 * GetCounters, GetSaveDataSize or GetPrunedTriangleCount. AddObstacle turns a box or cylinder into
 * a native obstacle and returns the int reference that RemoveObstacle takes.
 */
using System;
using Ixtarex.Templates;
using static Ixtarex.Engine.Math;
using Ixtarex.Collections;
using Ixtarex.Util;
using System.Runtime.CompilerServices;


namespace Ixtarex.Engine
{
    public partial class NavMeshComponent
    {
        
        /// <summary>
        /// Backing delegate for the Disposing event. CloseHandle invokes it right after the native
        /// object is destroyed, so handlers run at most once.
        /// </summary>
        System.Action disposing;
        /// <summary>
        /// The native object's pointer, which is zero until InitSelf runs. CloseHandle skips
        /// destruction while it is zero.
        /// </summary>
        [TemplateIgnore(true)]
        private IntPtr self;
        /// <summary>
        /// When false, CloseHandle never destroys the native object, and its lifetime is left to
        /// whoever made it.
        /// </summary>
        bool autoDestroy;
        /// <summary>
        /// CloseHandle sets this before it destroys the native object, so a later Dispose, OnStop
        /// or the finalizer does not destroy it again.
        /// </summary>
        bool disposed;

        /// <summary>
        /// Hands the raw pointer out through INativeReference. It stays valid only until
        /// CloseHandle destroys the object.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)]  get { return self; } }

        /// <summary>
        /// Protected, so only this class and its subclasses can subscribe. A handler added after
        /// CloseHandle has destroyed the object is never called.
        /// </summary>
        protected event System.Action Disposing
        {

            [MethodImpl(MethodImplOptions.NoInlining)]
            add { disposing += value; }

            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { disposing -= value; }
        }

        /// <summary>
        /// Stores the native pointer and the ownership flag, then re-arms finalization so the
        /// object is destroyed even if the wrapper is collected without a Dispose. ConstructNative
        /// passes true; a caller wrapping a pointer it does not own passes false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(System.IntPtr _self, bool autoDestroy = true)
        {
            this.self = _self;
            this.autoDestroy = autoDestroy;
            AddFinalizer();
        }

        /// <summary>
        /// Puts the wrapper back on the finalizer's list (a Dispose took it off), so that a native
        /// object it owns is destroyed when the wrapper is collected undisposed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddFinalizer()
        {
            GC.ReRegisterForFinalize(this);
        }

        /// <summary>
        /// Runs on the finalizer thread only if no Dispose suppressed it. It goes through Dispose2
        /// with false, so overrides can tell it apart from an explicit Dispose.
        /// </summary>
        ~NavMeshComponent()
        {
            Dispose2(false);
        }

        /// <summary>
        /// Destroys the native object only when all three conditions hold: the wrapper owns it, it
        /// was not destroyed before, and the pointer is set. For example, a wrapper made with
        /// InitSelf(p, false) never reaches the native destructor, and a second call after a
        /// destruction finds disposed true and returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            if (autoDestroy && !disposed && self != System.IntPtr.Zero)
            {
                // Marked first, so a Disposing handler that disposes again, or any later call,
                // finds the flag set and does nothing.
                disposed = true;
                NavMeshComponent_Destruct(self);

                if (disposing != null) disposing();
            }
        }

        /// <summary>
        /// Calls CloseHandle directly, so an override of Dispose2 is not run on this path, unlike
        /// the public Dispose.
        /// </summary>
        void IDisposable.Dispose()
        {
            CloseHandle();
            // The native object is already gone or was never owned, so the finalizer would have
            // nothing left to do.
            GC.SuppressFinalize(this);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose2(true);
            GC.SuppressFinalize(this);
        }


        /// <summary>
        /// disposing is true when called from Dispose and false when called from the finalizer. The
        /// base closes the handle the same way in both cases; overrides can use the flag to touch
        /// managed state only when it is true.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            CloseHandle();
        }

        /// <summary>
        /// Called from OnCreate. It is virtual so a subclass can create or wrap its native object
        /// differently, as long as it ends in InitSelf.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
            InitSelf(NavMeshComponent_Construct(), true);
        }


        /// <summary>
        /// data must point at GetSaveDataSize writable bytes; nothing here checks the size.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetSaveData(System.IntPtr data)
        {
            NavMeshComponent_GetSaveData(self, data);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetSaveDataSize()
        {
            return NavMeshComponent_GetSaveDataSize(self);
        }

        /// <summary>
        /// data must hold GetSaveDataSize bytes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe void GetSaveData(byte[] data)
        {
            // Pins the array during the native write. A null or empty array gives a null pointer.
            fixed (byte* p = data)
            {
                NavMeshComponent_GetSaveData(self, (System.IntPtr)p);
            }
        }

        /// <summary>
        /// The native side writes straight into the local struct through its address, so
        /// CountInfo's three int fields must keep the order and size the native code writes.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe CountInfo GetCounters()
        {
            CountInfo ret;
            NavMeshComponent_GetCounts(self, (System.IntPtr)(&ret));
            return ret;
        }

        /// <summary>
        /// Size the buffers as the out-array overload does: GlobalPolyCount ints each for tileIdx
        /// and polyIdx, and TriangleCount times three Vector3s for triangles.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetNavMeshTileIdxPolyIdxTriangles(System.IntPtr tileIdx, System.IntPtr polyIdx, System.IntPtr triangles)
        {
            NavMeshComponent_GetNavMeshTileIdxPolyIdxTriangles(self, tileIdx, polyIdx, triangles);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetContent(System.IntPtr globalPolyTriangleOrLinks, System.IntPtr trianglePolys, System.IntPtr linkPolys, System.IntPtr triangleVertices, System.IntPtr linkVertices)
        {
            NavMeshComponent_GetContent(self, globalPolyTriangleOrLinks, trianglePolys, linkPolys, triangleVertices, linkVertices);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void GetNavMeshTriangles_private(System.IntPtr triangles)
        {
            NavMeshComponent_GetNavMeshTriangles_private(self,triangles);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void GetNavMeshTriangleAreas_private(System.IntPtr areas)
        {
            NavMeshComponent_GetNavMeshTriangleAreas_private(self,areas);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void GetOffMeshLinks_private(System.IntPtr links, System.IntPtr areas)
        {
            NavMeshComponent_GetOffMeshLinks_private(self,links,areas);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void GetDetailMeshTriangles_private(System.IntPtr triangles)
        {
            NavMeshComponent_GetDetailMeshTriangles_private(self,triangles);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void GetDetailMeshTriangleAreas_private(System.IntPtr triangles)
        {
            NavMeshComponent_GetDetailMeshTriangleAreas_private(self,triangles);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void GetNavMeshColliderTriangles_private(System.IntPtr triangles)
        {
            NavMeshComponent_GetNavMeshColliderTriangles_private(self,triangles);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitializeNavMeshCollider_private()
        {
            NavMeshComponent_InitializeNavMeshCollider_private(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetFilledVoxelPositions(System.IntPtr positions)
        {
            NavMeshComponent_GetFilledVoxelPositions(self,positions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetWalkableVoxelPositions(System.IntPtr spanArray)
        {
            NavMeshComponent_GetWalkableVoxelPositions(self,spanArray);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetUnwalkableVoxelPositions(System.IntPtr spanArray)
        {
            NavMeshComponent_GetUnwalkableVoxelPositions(self,spanArray);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetBlockedVoxelPositions(System.IntPtr spanArray)
        {
            NavMeshComponent_GetBlockedVoxelPositions(self,spanArray);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetErodedPeakPositions(System.IntPtr positions)
        {
            NavMeshComponent_GetErodedPeakPositions(self,positions);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetNarrowRemovedPositions(System.IntPtr positions)
        {
            NavMeshComponent_GetNarrowRemovedPositions(self,positions);
        }

        /// <summary>
        /// The number of triangles that GetPrunedTriangles writes (three corners each).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetPrunedTriangleCount()
        {
            return NavMeshComponent_GetPrunedTriangleCount(self);
        }

        /// <summary>
        /// triangles must hold GetPrunedTriangleCount times three Vector3s;
        /// InitializePrunedDataMesh allocates exactly that.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetPrunedTriangles(System.IntPtr triangles)
        {
            NavMeshComponent_GetPrunedTriangles(self,triangles);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetPrunedOffMeshLinks(System.IntPtr triangles)
        {
            NavMeshComponent_GetPrunedOffMeshLinks(self, triangles);
        }

        /// <summary>
        /// dt goes unchanged to the native tile cache update.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateTileCache_private(float dt)
        {
            NavMeshComponent_UpdateTileCache_private(self,dt);
        }

        /// <summary>
        /// The point moved to the nearest place on the nav mesh (of every area).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe Vector3 ProjectPointOnNavMesh(NavMeshComponent navMesh, Vector3 point)
        {
            // point and ret both live on the stack for the call. point is this method's own copy
            // of the argument, so the caller's value is untouched. A null navMesh throws
            // NullReferenceException when self is read.
            Vector3 ret;
            NavMeshComponent_SnapToNavMesh_private(navMesh.self, (System.IntPtr)(&point), -1, (System.IntPtr)(&ret));
            return ret;
        }

        /// <summary>
        /// Whether the point stands on the nav mesh: its nearest place on the mesh is on the same
        /// spot of the ground (X and Z, within a millimetre).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool PointInsideNavMesh(Vector3 point)
        {
            Vector3 onMesh = ProjectPointOnNavMesh(this, point);
            // Only X and Z are compared, so a point hovering above the mesh still counts as
            // inside. With point (2, 5, 3) projected to (2.0006, 0, 3.0007), the sum is 0.0006² +
            // 0.0007² = 8.5e-7, which is at most 1e-6, so the result is true.
            float x = onMesh.X - point.X, z = onMesh.Z - point.Z;
            return x * x + z * z <= 1e-6f;
        }

        /// <summary>
        /// Whether the segment from from to to meets the nav mesh (of every area); hit is where it
        /// first does.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static unsafe bool Raycast(Vector3 from, Vector3 to, out Vector3 hit, NavMeshComponent navMesh)
        {
            Vector3 result;
            bool hits = NavMeshComponent_Raycast_private(navMesh.self, (System.IntPtr)(&from), (System.IntPtr)(&to), -1, (System.IntPtr)(&result));
            // hit is copied whatever the native call returns, so read it only when the result is
            // true.
            hit = result;
            return hits;
        }

        /// <summary>
        /// Blocks the nav mesh inside the box: its base rectangle, given around the middle of its
        /// bottom and turned by the box's rotation, raised to its height. Returns the reference
        /// that RemoveObstacle takes back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe int AddObstacle(Geometry.OrientedBox orientedBox)
        {
            AxisBox3 box = orientedBox.box;
            // position is the centre of the box's bottom face. For Min (0, 1, 0) and Max (4, 3,
            // 2): position is (2, 1, 1), halfX is 2, halfZ is 1, the corners before rotation are
            // (±2, 0, ±1), and the height passed below is 2.
            var position = new Vector3((box.Min.X + box.Max.X) / 2, box.Min.Y, (box.Min.Z + box.Max.Z) / 2);
            float halfX = (box.Max.X - box.Min.X) / 2, halfZ = (box.Max.Z - box.Min.Z) / 2;
            var basePolygon = new[] { new Vector3(-halfX, 0f, -halfZ), new Vector3(halfX, 0f, -halfZ), new Vector3(halfX, 0f, halfZ), new Vector3(-halfX, 0f, halfZ) };
            // The corners are offsets from position, so rotating them turns the base rectangle
            // about the bottom centre, not about the world origin.
            for (int i = 0; i < basePolygon.Length; i++)
                basePolygon[i] = orientedBox.rotation * basePolygon[i];
            // The array stays pinned during the native call, which receives the four corners and
            // their count.
            fixed (Vector3* polygon = basePolygon)
            {
                return NavMeshComponent_AddObstacle(self, (System.IntPtr)(&position), (System.IntPtr)polygon, basePolygon.Length, box.Max.Y - box.Min.Y);
            }
        }

        /// <summary>
        /// Blocks the nav mesh inside the upright cylinder, standing on its base at the centre of
        /// its circle.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe int AddObstacle(Geometry.Cylinder cylinder)
        {
            // cylinder.center is a ground-plane point whose Y becomes world Z, and baseY gives the
            // height. For example, center (5, 7) with baseY 2 gives position (5, 2, 7).
            var position = new Vector3(cylinder.center.X, cylinder.baseY, cylinder.center.Y);
            return NavMeshComponent_AddCylinderObstacle(self, (System.IntPtr)(&position), cylinder.radius, cylinder.height);
        }

        /// <summary>
        /// obstacleRef is a value returned by one of the AddObstacle overloads.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveObstacle(int obstacleRef)
        {
            NavMeshComponent_RemoveObstacle(self,obstacleRef);
        }

  

        /// <summary>
        /// tile and the buffer go to the native side unchecked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetTileSaveData(int tile, System.IntPtr data)
        {
            NavMeshComponent_GetTileSaveData(self,tile, data);
        }

    }
}
