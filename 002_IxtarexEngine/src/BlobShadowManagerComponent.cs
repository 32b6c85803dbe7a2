using System;
using System.Collections.Generic;

using System.ComponentModel;
using System.Collections.Concurrent;
using System.Xml.Serialization;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Newtonsoft.Json;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;

using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public partial class BlobShadowManagerComponent : MeshComponent, IFastAccess
    {
        public static bool EnableBlobShadows = true;

        bool navMeshInitialized;
        NavMeshComponent navMesh;

        float minDistance;
        float maxDistance;

        int previousCapacity;
        Material material;
        int[] indices;

        /// <summary>
        /// The blob shadows under the camera this frame (active, and from MinDistance to
        /// MaxDistance away from it), with their distance.
        /// </summary>
        readonly Dictionary<BlobShadowComponent, float> underEntries = new Dictionary<BlobShadowComponent, float>();
        ComponentGroup shadows;

        /// <summary>
        /// The vertices of the shadows added this frame, nine a shadow (eight round the rim and the
        /// centre), with the data the shader reads.
        /// </summary>
        readonly List<BlobShadowVertex> shadowVertices = new List<BlobShadowVertex>();

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential)]
        struct BlobShadowVertex
        {
            public Vector3 Position;
            public Vector3 CustomData;
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();

            material = Material.Load("Effects/BlobShadows.bdae");
#if !BUILDLIB
            if (this.material != null)
            {
            this.material.VertexFloatSemantics = new[] { Material.VertexFloatSemantic.Position, Material.VertexFloatSemantic.CustomData0, Material.VertexFloatSemantic.CustomData1 };
                this.material.DepthWriteEnabled = false;
            }
#endif
            shadows = World.GetGroup(type => typeof(BlobShadowComponent).IsAssignableFrom(type), new object[] { typeof(BlobShadowComponent) }, ComponentGroupOptions.ActiveOnly);
        }

        /// <summary>
        /// Each frame the shadows under the main camera are laid on the world's nav mesh and make
        /// the mesh.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void OnPostUpdate()
        {
            base.OnPostUpdate();
            CameraComponent camera = World.MainCamera;
            if (!EnableBlobShadows || camera == null || camera.GameObject == null)
                return;
            if (!navMeshInitialized)
            {
                navMesh = NavMeshComponent.GlobalNavMesh;
                navMeshInitialized = navMesh != null;
                if (!navMeshInitialized)
                    return;
            }

            Vector3 cameraPosition = camera.GameObject.WorldPosition;
            foreach (BlobShadowComponent shadow in shadows.Components)
            {
                float distance = Vector3.Distance(shadow.GameObject.WorldPosition, cameraPosition);
                if (distance >= minDistance && distance <= maxDistance)
                    underEntries[shadow] = distance;
            }
            UpdateMesh(cameraPosition);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            if (indices != null)
            {
                indices = null;
            }
            RemoveMesh();
            if (material != null)
            {
                material.Dispose();
                material = null;
            }
            base.OnDestroy();
        }

        [Radius]
        public float MinDistance
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { minDistance = value;  }
        }

        [Radius]
        public float MaxDistance
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { maxDistance = value;  }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void UpdateMesh(Vector3 cameraPosition)
        {
            var capacity = underEntries.Count;
            if(indices == null || capacity != previousCapacity)
            {
                indices = GenerateIndices(capacity);
                previousCapacity = capacity;
            }
            shadowVertices.Clear();
            foreach (var p in underEntries)
            {
                var shadow = p.Key;
                AddShadow(shadow.GameObject.WorldPosition, shadow.Radius * shadow.Focus, shadow.Radius, shadow.Opacity);
            }
            underEntries.Clear();

            // The mesh is made again in world space, one part of every shadow laid this frame.
            RemoveMesh();
            if (shadowVertices.Count > 0)
            {
                IMeshPart<BlobShadowVertex> part = CreateMeshPart<BlobShadowVertex>(PrimitiveType.Triangles, shadowVertices.Count, 24 * shadowVertices.Count / 9, material);
                part.SetVertices(shadowVertices.ToArray());
                part.SetIndices(new List<int>(indices).GetRange(0, 24 * shadowVertices.Count / 9).ToArray());
            }
        }

        /// <summary>
        /// The triangles of capacity shadows: eight a shadow, from its centre (its ninth vertex)
        /// to each side of its rim.
        /// </summary>
        static int[] GenerateIndices(int capacity)
        {
            var result = new int[24 * capacity];
            for (int shadow = 0, i = 0; shadow < capacity; shadow++)
            {
                for (int side = 0; side < 8; side++)
                {
                    result[i++] = 9 * shadow + 8;
                    result[i++] = 9 * shadow + side;
                    result[i++] = 9 * shadow + (side + 1) % 8;
                }
            }
            return result;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void AddShadow(Vector3 position, float innerRadius, float radius, float opacity)
        {
            CameraComponent camera = World.MainCamera;
            Vector3 cameraPosition = camera.GameObject.WorldPosition;

            if ((position - cameraPosition).Length > maxDistance)
            {
                return;
            }

            var origWorldTranslation = position;
            origWorldTranslation.Y += 0.1f;
            origWorldTranslation.X -= 0.01f;
            var sampleCenter = NavMeshComponent.ProjectPointOnNavMesh(navMesh, origWorldTranslation);

            // if outside the nav mesh, ignore
            Vector3 baseCenter;
            if (!NavMeshComponent.Raycast(sampleCenter, sampleCenter - new Vector3(0.0f, 50.0f, 0.0f), out baseCenter, navMesh))
            {
                return;
            }

            baseCenter.Y = (sampleCenter.Y + baseCenter.Y) / 2;

            sampleCenter = baseCenter;

            var v0 = sampleCenter + new Vector3(-innerRadius, 0.0f, -radius);
            var v1 = sampleCenter + new Vector3(innerRadius, 0.0f, -radius);
            var v2 = sampleCenter + new Vector3(radius, 0.0f, -innerRadius);
            var v3 = sampleCenter + new Vector3(radius, 0.0f, innerRadius);
            var v4 = sampleCenter + new Vector3(innerRadius, 0.0f, radius);
            var v5 = sampleCenter + new Vector3(-innerRadius, 0.0f, radius);
            var v6 = sampleCenter + new Vector3(-radius, 0.0f, innerRadius);
            var v7 = sampleCenter + new Vector3(-radius, 0.0f, -innerRadius);
            var v1Data = new Vector3(innerRadius, 0.0f, -radius);
            var v3Data = new Vector3(radius, 0.0f, innerRadius);
            var v5Data = new Vector3(-innerRadius, 0.0f, radius);
            var v7Data = new Vector3(-radius, 0.0f, -innerRadius);

            var vertices = new Vector3[9];
            vertices[0] = v0;
            vertices[1] = v1;
            vertices[2] = v2;
            vertices[3] = v3;
            vertices[4] = v4;
            vertices[5] = v5;
            vertices[6] = v6;
            vertices[7] = v7;
            vertices[8] = sampleCenter;

            var a = sampleCenter - new Vector3(0.0f, 0.5f, 0.0f);
            var b = sampleCenter + new Vector3(0.0f, 0.5f, 0.0f);

            // Turned into the camera's space.
            Quaternion toView = Quaternion.Inverse(camera.GameObject.WorldRotation);
            a = toView * a;
            b = toView * b;

            var pixels = 4; // approx. one LOD mip
            var viewport_h = World.RenderInfo.Height / 2f;
            // The camera's vertical field of view, in degrees, from its perspective projection.
            var fieldOfView = 2 * System.Math.Atan(1 / camera.Projection.M22) * Angle.Rad2Deg;
            var fov_scale = (float)(System.Math.Tan(fieldOfView / 360 * (System.Math.PI / 2)) * 4);

            var z = (sampleCenter - cameraPosition).Length;
            var dist = (a.Y - b.Y) / fov_scale / z; // to tunable normalized screen size
            var size = pixels / viewport_h / dist; // desired size = pixels / height
            var scale = size / (2 * 0.5f);

            var customData = new Vector3[11];
            Vector3 customData3;
            customData3.X = radius;
            customData3.Y = innerRadius;
            customData3.Z = 0.0f;

            customData[0] = customData3 + new Vector3(-scale, 0.0f, -scale);
            customData[1] = customData3 + new Vector3(-scale + v1Data.X, 0.0f, -scale + v1Data.Z);
            customData[2] = customData[8] = customData3 + new Vector3(-scale + v3Data.X, 0.0f, -scale + v3Data.Z);
            customData[3] = customData3 + new Vector3(-scale + radius, 0.0f, -scale + radius);
            customData[4] = customData[9] = customData3 + new Vector3(-scale + v5Data.X, 0.0f, -scale + v5Data.Z);
            customData[5] = customData3 + new Vector3(-scale, 0.0f, -scale + radius);
            customData[6] = customData[10] = customData3 + new Vector3(-scale + v7Data.X, 0.0f, -scale + v7Data.Z);
            customData[7] = customData3 + new Vector3(-scale + -radius, 0.0f, -scale + -radius);

            for (int i = 0; i < vertices.Length; i++)
                shadowVertices.Add(new BlobShadowVertex { Position = vertices[i], CustomData = customData[i] });
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void ClearShadows()
        {
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        static BlobShadowManagerComponent()
        {
            {
                __FastAccessMap = new System.Collections.Generic.Dictionary<FastTokenKey, int>();
                __FastAccessMap[new FastTokenKey("navMeshInitialized", 0)] = 0;
                __FastAccessMap[new FastTokenKey("minDistance", 0)] = 1;
                __FastAccessMap[new FastTokenKey("maxDistance", 0)] = 2;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            if (level == 0)
            {
                switch (token)
                {
                    case 0:
                        navMeshInitialized = (bool)value;
                        break;
                    case 1:
                        minDistance = (float)value;
                        break;
                    case 2:
                        maxDistance = (float)value;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                base.SetFastValue(token, level, value);
            }
        }
    }

    [Component("Graphics/Blob Shadow")]
    public class BlobShadowComponent : Component, IFastAccess
    {
        float radius;
        float focus;
        float opacity;
        float focusScale;

        [Radius]
        public float Radius
        {
            get { return radius; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { radius = value;  }
        }

        public float Focus
        {
            get { return focus; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { focus = value;  }
        }

        public float Opacity
        {
            get { return opacity; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { opacity = value;  }
        }

        public float FocusScale
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set { focusScale = value;  }
        }
    }
}
