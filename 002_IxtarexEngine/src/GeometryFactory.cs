using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace Ixtarex.Engine
{
    public static partial class GeometryFactory
    {
        static Random random = new Random();

        /// <summary>
        /// Replaces mesh.Mesh with a new line mesh. The shaft runs start→middle→end, with four
        /// lines from end to the cone base points and a ring joining those points. A null material
        /// becomes the colored alpha-test shader.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CreateArrow(this MeshComponent mesh, Vector3 start, Vector3 end, Color32 color, Material material = null, float coneLength = 0.15f, float coneRadius = 0.05f)
        {


            {
                {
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
                        // middle lies one unit along the shaft from start. For example, start
                        // (0,0,0) and end (0,0,4) give middle (0,0,1).
                        Addition(ref start, FastDivideByFloat(ref direction, magnitude), out middle);
                        var baseEnd = FastDivideByFloat(SubtractionMultiplication(ref end, ref direction, coneLength), magnitude);
                        var perp = Cross(ref direction, Normalize(RandomVector()));
                        Vector3.Perpendicular(ref direction, out perp);

                        // The four base points come from turning the perpendicular about direction
                        // with successive cross products. Each is scaled by coneRadius around
                        // baseEnd.
                        Vector3 normalized = Normalize(ref perp);
                        var v1 = FastMultiplyByFloat(ref normalized, coneRadius) + baseEnd;

                        normalized = Cross(ref direction, normalized);
                        var v2 = FastMultiplyByFloat(ref normalized, coneRadius) + baseEnd;

                        normalized = Inversed(Cross(ref direction, normalized));
                        var v3 = FastMultiplyByFloat(ref normalized, coneRadius) + baseEnd;
                        normalized = Cross(direction, normalized);
                        var v4 = FastMultiplyByFloat(ref normalized, coneRadius) + baseEnd;

                        voq[0] = (start);
                        voq[1] = (middle);
                        voq[2] = (end);
                        voq[3] = (v1);
                        voq[4] = (v2);
                        voq[5] = (v3);
                        voq[6] = (v4);
                    }

                    // Each pair of entries is one line segment: 0-1 and 1-2 form the shaft, 2-3 to
                    // 2-6 run from the tip to each base point, and 6-3, 3-4, 4-5, 5-6 close the
                    // base ring.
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

                    {
                        if (material == null) {
                            material = new Material(en.Shader.Colored_AlphaTest);
                        }

                        mesh.Mesh = new Mesh(Mesh.Version.V1_1, Mesh.Usage.Unspecified);
                    }

                    // One color per vertex, so the color array matches the vertex array in length.
                    List<Color32> ros = new List<Color32>(voq.Count);
                    {
                        int i;
                        for (i = 0; i < voq.Count; i += 1) {
                            ros.Add(color);
                        }
                    }

                    mesh.Mesh.SetMesh(System.Linq.Enumerable.ToArray(voq), System.Linq.Enumerable.ToArray(ros), System.Linq.Enumerable.ToArray(ror), PolygonMode.Line);
                    mesh.Material = material;
                }
            }
        }

    }
}
