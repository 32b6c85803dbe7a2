/*
 * Builds a line-drawn arrow in a mesh. CreateArrow computes seven points along and around the
 * shaft and lists them as index pairs. It gives one color to every vertex and uploads vertices,
 * indices and colors into a newly created mesh part. Small static helpers wrap the Vector3
 * operators it uses, and a shared Random feeds RandomVector. Any material passed in is switched to
 * line polygon mode before the part is created.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    public static partial class GeometryFactory
    {
        /// <summary>
        /// A single generator shared by every RandomVector call, created once when the class is
        /// first used.
        /// </summary>
        static Random random = new Random();

        /// <summary>
        /// Replaces the mesh's geometry with a new line mesh. The shaft runs start→middle→end, with
        /// four lines from end to the cone base points and a ring joining those points. The cone
        /// base lies coneLength before end, its points coneRadius away from the shaft.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateArrow(this MeshComponent mesh, Vector3 start, Vector3 end, Color32 color, Material material = null, float coneLength = 0.15f, float coneRadius = 0.05f)
        {


            {
                {
                    // Slots are written by index below; voq.Count sizes the mesh part and the
                    // color list.
                    List<Vector3> voq = new List<Vector3>() {
                    new Vector3 (),
                    new Vector3 (),
                    new Vector3 (),
                    new Vector3 (),
                    new Vector3 (),
                    new Vector3 (),
                    new Vector3 (),
                    new Vector3 (),
                };

                    {
                        Vector3 direction;
                        Subtraction(ref end, ref start, out direction);
                        float magnitude = Magnitude(ref direction);
                        Vector3 middle;
                        // middle is start plus the unit direction, so it lies one unit from start
                        // rather than halfway: start (0,0,0) and end (4,0,0) give direction
                        // (4,0,0), magnitude 4 and middle (1,0,0).
                        Addition(ref start, FastDivideByFloat(ref direction, magnitude), out middle);
                        // Steps back coneLength along the unit direction from end: with the
                        // numbers above and the default of 0.15, baseEnd is (3.85,0,0).
                        var baseEnd = SubtractionMultiplication(ref end, FastDivideByFloat(ref direction, magnitude), coneLength);
                        var perp = Cross(ref direction, Normalize(RandomVector()));
                        // The perp written here by Vector3.Perpendicular is the one the base
                        // points start from.
                        Vector3.Perpendicular(ref direction, out perp);

                        // The four base points come from turning the perpendicular about direction
                        // with successive cross products, each normalized. Each is scaled by
                        // coneRadius around baseEnd.
                        Vector3 normalized = Normalize(ref perp);
                        var v1 = FastMultiplyByFloat(ref normalized, coneRadius) + baseEnd;

                        // If normalized is perpendicular to direction, each cross product turns it
                        // a quarter turn around the shaft: with direction (4,0,0) and normalized
                        // (0,1,0), Cross gives (0,0,4), which normalizes to (0,0,1), so v1 is
                        // (3.85,0.05,0) and v2 is (3.85,0,0.05).
                        normalized = Cross(ref direction, normalized);
                        normalized = Normalize(ref normalized);
                        var v2 = FastMultiplyByFloat(ref normalized, coneRadius) + baseEnd;

                        // A second quarter turn gives the opposite of the first offset, here
                        // (0,-1,0); the third, below, gives (0,0,-1).
                        normalized = Cross(ref direction, normalized);
                        normalized = Normalize(ref normalized);
                        var v3 = FastMultiplyByFloat(ref normalized, coneRadius) + baseEnd;
                        normalized = Cross(direction, normalized);
                        normalized = Normalize(ref normalized);
                        var v4 = FastMultiplyByFloat(ref normalized, coneRadius) + baseEnd;

                        // The indices below refer to these slots: 0 to 2 lie along the shaft and 3
                        // to 6 lie around the cone base.
                        voq[0] = (start);
                        voq[1] = (middle);
                        voq[2] = (end);
                        voq[3] = (v1);
                        voq[4] = (v2);
                        voq[5] = (v3);
                        voq[6] = (v4);
                    }

                    // PrimitiveType.Lines reads these as pairs: 0-1 and 1-2 draw the shaft, 2-3
                    // through 2-6 join the tip to the base points, and 6-3, 3-4, 4-5 and 5-6 close
                    // the base ring, giving twenty indices for ten lines.
                    List<int> ror = new List<int>() {
                    0,
                    1,
                    1,
                    2,
                    2,
                    3,
                    2,
                    4,
                    2,
                    5,
                    2,
                    6,
                    6,
                    3,
                    3,
                    4,
                    4,
                    5,
                    5,
                    6,
                };

                    IMeshPart<Vector3> part;
                    {
                        // The caller's material object itself is changed, so anything else using
                        // it also draws in line mode; a null material is skipped here, and null is
                        // assigned to mesh.Material at the end.
                        if (material != null) {
                            material.PolygonMode = PolygonMode.Line;
                        }

                        // The old geometry is removed before the new part is created, so the arrow
                        // replaces it instead of being added alongside it.
                        mesh.RemoveMesh();
                        part = mesh.CreateMeshPart<Vector3>(PrimitiveType.Lines, voq.Count, ror.Count, material);
                    }

                    // Every vertex gets the same color; the list is presized to the vertex count.
                    List<Color32> ros = new List<Color32>(voq.Count);
                    {
                        int i;
                        for (i = 0; i < voq.Count; i += 1) {
                            ros.Add(color);
                        }
                    }

                    part.SetVertices(System.Linq.Enumerable.ToArray(voq));
                    part.SetIndices(System.Linq.Enumerable.ToArray(ror));
                    mesh.SetAllVertexColors(System.Linq.Enumerable.ToArray(ros));
                    mesh.Material = material;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Subtraction(ref Vector3 a, ref Vector3 b, out Vector3 result)
        {
            result = a - b;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static void Addition(ref Vector3 a, Vector3 b, out Vector3 result)
        {
            result = a + b;
        }

        /// <summary>
        /// a less b scaled by f.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Vector3 SubtractionMultiplication(ref Vector3 a, Vector3 b, float f)
        {
            return a - b * f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static float Magnitude(ref Vector3 v)
        {
            return v.Length;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Vector3 FastDivideByFloat(ref Vector3 v, float f)
        {
            return v / f;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Vector3 FastMultiplyByFloat(ref Vector3 v, float f)
        {
            return v * f;
        }

        /// <summary>
        /// Both overloads return Vector3.Cross(a, b); they differ only in how the first argument is
        /// passed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Vector3 Cross(ref Vector3 a, Vector3 b)
        {
            return Vector3.Cross(a, b);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Vector3 Cross(Vector3 a, Vector3 b)
        {
            return Vector3.Cross(a, b);
        }

        /// <summary>
        /// The vector scaled to length one (a zero vector stays zero).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Vector3 Normalize(ref Vector3 v)
        {
            return Vector3.Normalize(v);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Vector3 Normalize(Vector3 v)
        {
            return Vector3.Normalize(v);
        }

        /// <summary>
        /// The vector pointing the other way.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Vector3 Inversed(Vector3 v)
        {
            return -v;
        }

        /// <summary>
        /// A vector of random components between -1 and 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static Vector3 RandomVector()
        {
            // NextDouble is at least 0 and below 1, so each component lies in [-1, 1) and is never
            // exactly 1.
            return new Vector3((float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f, (float)random.NextDouble() * 2f - 1f);
        }
    }
}
