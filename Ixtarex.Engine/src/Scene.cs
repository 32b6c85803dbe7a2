using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Finds the meshes of a part of a scene (an object and what is under it) by where they stand.
    /// An instance is the scene of one world, whose attributes are its components.
    /// </summary>
    public class Scene
    {
        private readonly World world;

        public Scene(World world)
        {
            this.world = world;
        }

        /// <summary>
        /// Raised when the running world has loaded its scene (that world's World.LoadedScene).
        /// </summary>
        public static event System.EventHandler LoadedScene
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { GameApplication.Instance.World.LoadedScene += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { GameApplication.Instance.World.LoadedScene -= value; }
        }

        /// <summary>
        /// The camera the running view is drawn with (RenderInfo.Current's).
        /// </summary>
        public static CameraComponent RenderingCamera
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return RenderInfo.Current.Camera; }
        }

        /// <summary>
        /// The scene's attribute of that type: the first component of the type in the world, null
        /// when there is none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetAttribute<T>(out T attribute) where T : Component
        {
            attribute = world.Root == null ? null : world.Root.AllComponents.OfType<T>().FirstOrDefault();
        }

        /// <summary>
        /// The meshes of context whose world bounding box holds one of the points.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<MeshComponent> GetMeshesInRange(IEnumerable<Vector3> points, GameObject context)
        {
            return context.AllComponents.OfType<MeshComponent>().Where(mesh =>
            {
                AxisBox3 box = mesh.WorldBoundingBox;
                return points.Any(p => p.X >= box.Min.X && p.X <= box.Max.X && p.Y >= box.Min.Y && p.Y <= box.Max.Y && p.Z >= box.Min.Z && p.Z <= box.Max.Z);
            }).ToList();
        }

        /// <summary>
        /// The meshes of context whose world bounding box one of the rays meets (ahead of its
        /// origin).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<MeshComponent> GetMeshesInRange(IEnumerable<Ray3> rays, GameObject context)
        {
            return context.AllComponents.OfType<MeshComponent>().Where(mesh => rays.Any(ray => Meets(ray, mesh.WorldBoundingBox))).ToList();
        }

        /// <summary>
        /// Slab test: the ray's stretch inside the box along each axis must overlap the others'.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static bool Meets(Ray3 ray, AxisBox3 box)
        {
            float near = 0f, far = float.MaxValue;
            float[] origin = { ray.Origin.X, ray.Origin.Y, ray.Origin.Z }, direction = { ray.Direction.X, ray.Direction.Y, ray.Direction.Z };
            float[] min = { box.Min.X, box.Min.Y, box.Min.Z }, max = { box.Max.X, box.Max.Y, box.Max.Z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (direction[axis] == 0f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis])
                        return false;
                    continue;
                }
                float t1 = (min[axis] - origin[axis]) / direction[axis], t2 = (max[axis] - origin[axis]) / direction[axis];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
                if (near > far)
                    return false;
            }
            return true;
        }
    }
}
