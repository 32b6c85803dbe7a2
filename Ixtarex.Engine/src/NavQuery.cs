/*
 * Wraps a native navigation query object in a managed class. The static imports use the C calling
 * convention and are resolved by entry name from "__Internal". They create the object from a
 * navmesh component pointer and destroy it. They also set include flags and compute a path between
 * two points passed by pointer. Finally, they read back the found flag, the point count, single
 * points, per-segment area values and the total length.
 */
namespace Ixtarex.Engine
{
    using Ixtarex.Templates;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public class NavQuery : IDisposable, INativeReference
    {
        [TemplateIgnore(true)]
        private IntPtr self;
        private bool autoDestroy;
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="NavQuery_Destruct")]
        private static extern void NavQuery_Destruct(IntPtr self);

        /// <summary>
        /// Takes a navmesh component pointer and returns an IntPtr, the type every other import
        /// takes as its self argument.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="NavQuery_Construct")]
        private static extern IntPtr NavQuery_Construct(IntPtr navMeshComponent);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="NavQuery_SetIncludeFlags")]
        private static extern void NavQuery_SetIncludeFlags(IntPtr self, int flags);

        /// <summary>
        /// Because the return is marshalled as one byte, any nonzero byte becomes true. start and
        /// end are pointers rather than Vector3 values, so the memory they point to must stay valid
        /// for the whole call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="NavQuery_ComputePath")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool NavQuery_ComputePath(IntPtr self, IntPtr start, IntPtr end, int maxPoints);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="NavQuery_GetPathPointCount")]
        private static extern int NavQuery_GetPathPointCount(IntPtr self);

        /// <summary>
        /// Returns void, so a point can only come back through the ret pointer passed after the
        /// index i.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="NavQuery_GetPathPoint")]
        private static extern void NavQuery_GetPathPoint(IntPtr self, int i, IntPtr ret);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="NavQuery_GetPathSegmentArea")]
        private static extern int NavQuery_GetPathSegmentArea(IntPtr self, int i);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="NavQuery_GetPathLength")]
        private static extern float NavQuery_GetPathLength(IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="NavQuery_GetPathFound")]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool NavQuery_GetPathFound(IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public NavQuery(NavMeshComponent navMesh)
        {
        }

        /// <summary>
        /// Code in a subclass can subscribe to this field-like event, but only NavQuery itself can
        /// invoke it.
        /// </summary>
        protected event Action Disposing;

        /// <summary>
        /// As an explicit interface member, the pointer is reachable only through an
        /// INativeReference reference, not as a public member of NavQuery.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
        }

        /// <summary>
        /// With both an explicit IDisposable.Dispose and a public Dispose, a call through an
        /// IDisposable reference, as a using statement makes, runs the explicit one. A call on a
        /// NavQuery variable runs the public one.
        /// </summary>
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
        protected virtual void ConstructNative(IntPtr navMeshComponent)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetIncludeFlags(int flags)
        {
        }

        /// <summary>
        /// Get-only auto-properties like these three can be assigned only from a constructor of
        /// this class.
        /// </summary>
        public bool PathFound { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public int PathPointCount { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        public float PathLength { [MethodImpl(MethodImplOptions.NoInlining)] get; }
    }
}
