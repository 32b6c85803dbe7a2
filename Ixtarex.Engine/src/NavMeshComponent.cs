/*
 * Declares the component itself, its stored nav mesh settings, editor toggles for debug views,
 * helpers that turn triangle lists and box vertices into drawable MeshComponent data, and the
 * table of native entry points that the other parts call through. Each native entry takes the
 * native object's pointer first and exchanges data through pointers to managed memory that the
 * caller pins or places on the stack. The mesh helpers share one pattern: describe the vertices
 * with MeshUtil, fill the first mesh group's draw settings, then upload positions and normals,
 * plus colours in one overload.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Engine;
using static Ixtarex.Engine.Math;

namespace Ixtarex.Engine
{
    [Component("AI/Navigation/Navigation Mesh", false)]
    public partial class NavMeshComponent : Component, IBakeable, IDisposable, INativeReference
    {
        bool showNavMesh = false;
        bool showPathfindingData = false;
        bool showTriangulatedNavArea = false;
        /// <summary>
        /// ShowPathfindingData does nothing while this is null.
        /// </summary>
        private Material mat = null;


        /// <summary>
        /// Part of the baked file name made by InitFileNames: ".v9" for the plain format, while
        /// tiledSaveVersion gives ".t1" for the tiled one. Data written under another version is
        /// therefore looked up under another name.
        /// </summary>
        private const int saveVersion = 9;
        private const int tiledSaveVersion = 1;

#pragma warning disable 0649 //never assigned warning
        float characterHeight;
        float characterRadius;
        float stepMaxHeight;
        float maxSlope;
        bool expandNavMeshToLedges;
        /// <summary>
        /// Picks the tiled or plain native builder in Load, and the ".t" or ".v" suffix in
        /// InitFileNames.
        /// </summary>
        bool useTiles;
        int tileSize;
        bool paintCheckers;
        int maxEdgeLength;
        float maxSimplificationError;
        bool isDirty;

#pragma warning restore 0649 //never assigned warning

        /// <summary>
        /// Sequential layout keeps the fields in declaration order in memory, so native code can
        /// read the struct through a pointer. Reordering or retyping a field changes what it reads.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct NavMeshBuildParameters
        {
            public float WalkableHeight;
            public float WalkableRadius;
            public float WalkableClimb;
            public float WalkableSlope;
            public float MaxEdgeLength;
            public float MaxSimplificationError;

            /// <summary>
            /// Each IntPtr and count pair describes one array: a pointer to its first element and
            /// its number of entries.
            /// </summary>
            public IntPtr WalkableMeshes;
            public int NumWalkableMeshes;

            public IntPtr NonWalkableMeshes;
            public int NumNonWalkableMeshes;

            /// <summary>
            /// The four volume arrays share NumVolumes as their length.
            /// </summary>
            public IntPtr VolumePerimeters;
            public IntPtr VolumeMinHeights;
            public IntPtr VolumeMaxHeights;
            public IntPtr VolumeAreas;
            public int NumVolumes;

            public IntPtr ReachablePoints;
            public int NumReachablePoints;

            public IntPtr OffMeshLinks;
            public int NumOffMeshLinks;

            /// <summary>
            /// These flags are four-byte ints rather than bool, so no bool marshaling rule decides
            /// their size.
            /// </summary>
            public int SubdivideNavMeshInChecker;
            public int ExpandNavMeshToLedges;

            public int UseTiles;
            /// <summary>
            /// TileSize is a float here, while the component's tileSize field is an int.
            /// </summary>
            public float TileSize;
        };



        /// <summary>
        /// Turns a flat triangle list, three Vector3s per triangle, into the mesh's first group,
        /// with one colour for the whole mesh. InitializePrunedDataMesh uses it for the pruned
        /// triangles.
        /// </summary>
        private void UpdateMeshWithTriangles(MeshComponent mesh, Vector3[] triangles, Color baseColor)
        {
            MeshUtil.MeshDesc desc = MeshUtil.CreateFromVector3Tris(triangles);

            // Group 0 must already exist. The group draws the whole index range MeshUtil produced,
            // starting at offset 0.
            mesh.Group[0].Enabled = true;
            mesh.Group[0].VertexPoolIndex = 0;
            mesh.Group[0].IsOpaque = true;
            // Both opaque and transparent are set, unlike CreateMesh, which marks its group
            // transparent only.
            mesh.Group[0].IsTransparent = true;
            mesh.Group[0].Draw = desc.DrawType;
            mesh.Group[0].DrawIndexOffset = 0;
            mesh.Group[0].DrawIndexCount = desc.Count;
            mesh.Group[0].Sink = desc.Sink;

            mesh.Material2BaseColor = baseColor;

            // The counts come from the description, not from triangles, because MeshUtil decides
            // how many vertices the draw needs.
            mesh.VertexCount = desc.Vertices.Length;
            // Three floats per position; the normals below also use three floats per vertex.
            mesh.AddVertexAttrib(VertexAttrib.Position, 3, desc.Vertices, false);

            mesh.NormalCount = desc.Normals.Length;
            mesh.AddVertexAttrib(VertexAttrib.Normal, 3, desc.Normals, false);
        }

        /// <summary>
        /// Works like the one-colour overload, but also uploads a colour for each entry of
        /// baseColors, four components each, and uses the first colour as the material base colour.
        /// An empty baseColors throws IndexOutOfRangeException at that first read.
        /// </summary>
        private void UpdateMeshWithTriangles(MeshComponent mesh, Vector3[] triangles, Color[] baseColors)
        {
            MeshUtil.MeshDesc desc = MeshUtil.CreateFromVector3Tris(triangles);

            mesh.Group[0].Enabled = true;
            mesh.Group[0].VertexPoolIndex = 0;
            mesh.Group[0].IsOpaque = true;
            mesh.Group[0].IsTransparent = true;
            mesh.Group[0].Draw = desc.DrawType;
            mesh.Group[0].DrawIndexOffset = 0;
            mesh.Group[0].DrawIndexCount = desc.Count;
            mesh.Group[0].Sink = desc.Sink;

            mesh.Material2BaseColor = baseColors[0];


            mesh.VertexCount = desc.Vertices.Length;
            mesh.AddVertexAttrib(VertexAttrib.Position, 3, desc.Vertices, false);

            mesh.NormalCount = desc.Normals.Length;
            mesh.AddVertexAttrib(VertexAttrib.Normal, 3, desc.Normals, false);

            mesh.ColorCount = baseColors.Length;
            mesh.AddVertexAttrib(VertexAttrib.Color, 4, baseColors, false);
        }

        /// <summary>
        /// Twelve triangles, two per box face, indexing a ten-vertex array with indices 0 to 9.
        /// Each row of three is one triangle, and its order sets the direction of the normal in
        /// CalculateNormalsFromVertices.
        /// </summary>
        private static int[] BoxTriIndex = new int[12 * 3]
        {
            //Left
            2, 1, 0,
            3, 1, 2,

            //Right
            4, 5, 6,
            4, 6, 7,

            //Top
            9, 5, 4,
            8, 9, 4,

            //Bottom
            7, 6, 1,
            1, 2, 7,

            //Front
            7, 2, 3,
            4, 7, 3,

            //Back
            6, 5, 9,
            6, 9, 0
        };


        /// <summary>
        /// Whether the agent moving over this nav mesh runs rather than walks (a follower runs
        /// while it moves away from its owner); kept as it was set.
        /// </summary>
        [TemplateIgnore(true)]
        public bool IsRunning { get; set; }

        [TemplateIgnore(true)]
        public bool ShowNavMesh
        {
            set
            {
            }
        }

        /// <summary>
        /// Enables or disables the object named "PathfindingMeshes". Nothing happens until mat is
        /// set.
        /// </summary>
        [TemplateIgnore(true)]
        public bool ShowPathfindingData
        {
            set
            {
                if (mat == null) return;

                var meshesGo = GameObject.Find("PathfindingMeshes");
                meshesGo.Enabled = value;
            }
        }

        [TemplateIgnore(true)]
        public bool ShowTriangulatedNavArea
        {
            set
            {
            }
        }

        [VisibleIf("HasBuildData")]
        [TemplateIgnore(true)]
        public bool ShowPrunedData
        {
            set
            {
            }
        }


        [VisibleIf("HasBuildData")]
        [TemplateIgnore(true)]
        public bool ShowVoxelsAroundCamera
        {
            set
            {

            }
        }

        [VisibleIf("HasBuildData")]
        [TemplateIgnore(true)]
        public bool IncludeWalkableVoxels
        {
            set
            {
            }
        }

        [VisibleIf("HasBuildData")]
        [TemplateIgnore(true)]
        public bool IncludeUnwalkableVoxels
        {
            set
            {
            }
        }

        [VisibleIf("HasBuildData")]
        [TemplateIgnore(true)]
        public bool IncludeBlockedVoxels
        {
            set
            {
            }
        }

        [VisibleIf("HasBuildData")]
        [TemplateIgnore(true)]
        public bool ShowFilledGaps
        {
            set
            {
            }
        }

        [VisibleIf("HasBuildData")]
        [TemplateIgnore(true)]
        public bool ShowErodedPeaks
        {
            set
            {
            }
        }

        [VisibleIf("HasBuildData")]
        [TemplateIgnore(true)]
        public bool ShowNarrowRemoved
        {
            set
            {
            }
        }

        /// <summary>
        /// Builds a box-shaped debug mesh from NavMeshVertex positions using the fixed BoxTriIndex
        /// triangles. It computes smooth normals and takes the first vertex's colour for the whole
        /// mesh.
        /// </summary>
        private void CreateMesh(MeshComponent meshComponent, NavMeshVertex[] vertices)
        {
            // The index count is BoxTriIndex.Length, which is 36, and the vertex count follows the
            // input array.
            MeshUtil.MeshDesc desc = MeshUtil.CreateVertexIndexDesc(vertices.Length, BoxTriIndex.Length, 4, 2);
            Vector3[] localVertices = new Vector3[vertices.Length];

            // Copies exactly ten positions, the indices BoxTriIndex uses. A vertices array shorter
            // than ten throws IndexOutOfRangeException.
            for (int i = 0; i < 10; ++i)
            {
                localVertices[i] = vertices[i].v;
                desc.Vertices[i] = localVertices[i];
            }

            for (int i = 0; i < BoxTriIndex.Length; ++i)
            {
                desc.Indices[i] = BoxTriIndex[i];
            }

            // Normals need the final positions and indices, so this runs after both copies and
            // before the upload.
            CalculateNormalsFromVertices(localVertices, BoxTriIndex, desc);

            meshComponent.Group[0].Enabled = true;
            meshComponent.Group[0].VertexPoolIndex = 0;
            meshComponent.Group[0].IsOpaque = false;
            meshComponent.Group[0].IsTransparent = true;
            meshComponent.Group[0].Draw = desc.DrawType;
            meshComponent.Group[0].DrawIndexOffset = 0;
            meshComponent.Group[0].DrawIndexCount = desc.Count;
            meshComponent.Group[0].Sink = desc.Sink;

            // The whole box takes one colour, from vertices[0].
            meshComponent.Material2BaseColor = vertices[0].Color;


            meshComponent.VertexCount = desc.Vertices.Length;
            meshComponent.AddVertexAttrib(VertexAttrib.Position, 3, desc.Vertices, false);

            meshComponent.NormalCount = desc.Normals.Length;
            meshComponent.AddVertexAttrib(VertexAttrib.Normal, 3, desc.Normals, false);
        }

        /// <summary>
        /// Computes smooth vertex normals: each triangle's face normal is added to its three
        /// corners, then each corner's sum is averaged and normalized.
        /// </summary>
        void CalculateNormalsFromVertices(Vector3[] vertices, int[] indices, MeshUtil.MeshDesc desc)
        {
            // FaceCount is cleared first because the loop below counts with ++.
            for (int v = 0; v < desc.Vertices.Length; ++v)
            {
                desc.FaceCount[v] = (byte)0;
            }

            for (int i = 0; i < indices.Length; i += 3)
            {
                int i0 = indices[i];
                int i1 = indices[i + 1];
                int i2 = indices[i + 2];

                // The direction follows the corner order. Swapping two corners swaps the operands
                // of the cross product and flips the normal.
                Vector3 n = (vertices[i1] - vertices[i0]).Cross(vertices[i2] - vertices[i0]).Normalized;

                // All three corners get the same face normal, so a vertex shared by faces at an
                // angle ends up pointing between them.
                desc.Normals[i0] += n;
                desc.Normals[i1] += n;
                desc.Normals[i2] += n;

                // FaceCount is a byte, so a vertex shared by more than 255 triangles would wrap
                // around.
                desc.FaceCount[i0]++;
                desc.FaceCount[i1]++;
                desc.FaceCount[i2]++;
            }

            for (int v = 0; v < desc.Vertices.Length; ++v)
            {
                // Vertices in zero or one triangle are not divided, which also avoids dividing by
                // zero. Dividing a sum by its count keeps its direction: two faces with normal
                // (0,1,0) sum to (0,2,0), which becomes (0,1,0) after the division and stays so
                // after normalizing.
                if (desc.FaceCount[v] > 1)
                {
                    desc.Normals[v] /= desc.FaceCount[v];
                }

                desc.Normals[v] = desc.Normals[v].Normalized;
            }
        }

        #region Native Wrappers

        /// <summary>
        /// "__Internal" binds to symbols linked into the running executable rather than to a
        /// separate library, and Cdecl matches C-style exports. Every entry below uses the same two
        /// settings.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_Destruct(IntPtr self);

        /// <summary>
        /// Returns the new native object's pointer, which ConstructNative passes to InitSelf.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr NavMeshComponent_Construct();

        /// <summary>
        /// The one-byte return marshaling matches a one-byte native bool. Without it, the runtime
        /// would read a four-byte Win32 BOOL.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool NavMeshComponent_Build(IntPtr self, IntPtr buildParameters);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool NavMeshComponent_IsOnNavMesh(IntPtr self, IntPtr position);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool NavMeshComponent_IsOnNavMesh0(IntPtr self, IntPtr position, int includeFlags);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool NavMeshComponent_IsOverNavMesh(IntPtr self, IntPtr position, float down);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool NavMeshComponent_IsOverNavMesh0(IntPtr self, IntPtr position, float down, int includeFlags);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float NavMeshComponent_GetHeight(IntPtr self, IntPtr position, float down);

        /// <summary>
        /// Raycast passes -1 as flags; result receives the hit point.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool NavMeshComponent_Raycast_private(IntPtr self, IntPtr from, IntPtr to, int flags, IntPtr result);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GroundPositionAt(IntPtr self, IntPtr at, IntPtr ret);

        /// <summary>
        /// ProjectPointOnNavMesh passes -1 as includeFlags and gets the projected point in ret.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_SnapToNavMesh_private(IntPtr self, IntPtr point, int includeFlags, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_SnapToNavMesh_private0(IntPtr self, IntPtr point, IntPtr maxDistance, int includeFlags, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool NavMeshComponent_SnapToNavMesh_private1(IntPtr self, IntPtr point, IntPtr maxDistance, IntPtr result, int includeFlags);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_MoveAlongSurface(IntPtr self, IntPtr from, IntPtr to, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_MoveAlongSurface0(IntPtr self, IntPtr from, IntPtr to, int includeFlags, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool NavMeshComponent_Intersects(IntPtr self, IntPtr aabb);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_RandomPositionOnNavMesh(IntPtr self, int seed, IntPtr ret);

        /// <summary>
        /// swapEndianness is marshaled as one byte; Load passes true on a big-endian machine.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool NavMeshComponent_BuildFromSavedData(IntPtr self, IntPtr data, int dataSize, [MarshalAs(UnmanagedType.U1)] bool swapEndianness);

        /// <summary>
        /// GetNavMeshTileIdxPolyIdxTriangles returns early when this size is zero or less.
        /// SaveBakedData uses it to size the buffer for NavMeshComponent_GetSaveData.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetSaveDataSize(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetSaveData(IntPtr self, IntPtr data);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetNavMeshTileIdxPolyIdxTriangles(IntPtr self, IntPtr tileIdx, IntPtr polyIdx, IntPtr triangles);

        /// <summary>
        /// ret points at a CountInfo whose fields the native side fills.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetCounts(IntPtr self, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetContent(IntPtr self, IntPtr globalPolyTriangleOrLinks, IntPtr trianglePolys, IntPtr linkPolys, IntPtr triangleVertices, IntPtr linkVertices);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetNavMeshPolyCount(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetNavMeshTriangleCount(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetNavMeshTriangles_private(IntPtr self, IntPtr triangles);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetNavMeshTriangleAreas_private(IntPtr self, IntPtr areas);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetOffMeshLinkCount_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetOffMeshLinks_private(IntPtr self, IntPtr links, IntPtr areas);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetDetailMeshTriangleCount_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetDetailMeshTriangles_private(IntPtr self, IntPtr triangles);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetDetailMeshTriangleAreas_private(IntPtr self, IntPtr triangles);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetNavMeshColliderTriangleCount_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetNavMeshColliderTriangles_private(IntPtr self, IntPtr triangles);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_InitializeNavMeshCollider_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetFilledVoxelCount(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetFilledVoxelPositions(IntPtr self, IntPtr positions);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetWalkableVoxelCount(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetWalkableVoxelPositions(IntPtr self, IntPtr spanArray);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetUnwalkableVoxelCount(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetUnwalkableVoxelPositions(IntPtr self, IntPtr spanArray);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetErodedPeakCount(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetBlockedVoxelPositions(IntPtr self, IntPtr spanArray);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetBlockedVoxelCount(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetErodedPeakPositions(IntPtr self, IntPtr positions);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetNarrowRemovedCount(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetNarrowRemovedPositions(IntPtr self, IntPtr positions);

        /// <summary>
        /// The count times three is the number of Vector3s that GetPrunedTriangles writes.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetPrunedTriangleCount(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetPrunedTriangles(IntPtr self, IntPtr triangles);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetPrunedOffMeshLinkCount(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetPrunedOffMeshLinks(IntPtr self, IntPtr triangles);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_UpdateTileCache_private(IntPtr self, float dt);

        /// <summary>
        /// basePolygon points at numVertices Vector3 corners relative to position. The returned int
        /// is the reference RemoveObstacle takes.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_AddObstacle(IntPtr self, IntPtr position, IntPtr basePolygon, int numVertices, float height);

        /// <summary>
        /// position is the base centre of the cylinder, as AddObstacle(Cylinder) builds it.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_AddCylinderObstacle(IntPtr self, IntPtr position, float radius, float height);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_RemoveObstacle(IntPtr self, int obstacleRef);

        /// <summary>
        /// Declared with a U1 return, which, like I1, reads a one-byte bool.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool NavMeshComponent_InitForTileCache(IntPtr self, int maxNumberOfTiles, float characterHeight, float characterRadius, int tileSize);

        /// <summary>
        /// Load takes this path when useTiles is set. Its arguments are laid out like those of
        /// NavMeshComponent_BuildFromSavedData.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool NavMeshComponent_BuildFromSavedTileCacheData(IntPtr self, IntPtr data, int dataSize, [MarshalAs(UnmanagedType.U1)] bool swapEndianness);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetNumberOfTiles(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int NavMeshComponent_GetTileSaveDataSize(IntPtr self, int tile);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void NavMeshComponent_GetTileSaveData(IntPtr self, int tile, IntPtr data);

        #endregion //Native Wrappers
    }
}
