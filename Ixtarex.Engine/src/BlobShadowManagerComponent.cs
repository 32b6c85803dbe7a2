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
        readonly EntriesIterator underEntriesIterator;
        ComponentGroup shadows;

        /// <summary>
        /// Goes once through the shadows under the camera, from the start again once it has gone
        /// through them all; Count is how many there are.
        /// </summary>
        sealed class EntriesIterator
        {
            readonly Dictionary<BlobShadowComponent, float> entries;
            Dictionary<BlobShadowComponent, float>.Enumerator enumerator;
            bool started;

            internal EntriesIterator(Dictionary<BlobShadowComponent, float> entries)
            {
                this.entries = entries;
            }

            public int Count
            {
                get { return entries.Count; }
            }

            public KeyValuePair<BlobShadowComponent, float> Current
            {
                get { return enumerator.Current; }
            }

            public bool MoveNext()
            {
                if (!started)
                {
                    enumerator = entries.GetEnumerator();
                    started = true;
                }
                if (enumerator.MoveNext())
                    return true;
                started = false;
                return false;
            }
        }

        public BlobShadowManagerComponent()
        {
            underEntriesIterator = new EntriesIterator(underEntries);
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();

            material = new Material();
#if !BUILDLIB
            this.material.ShaderFilename = "Effects/BlobShadows.bdae";
            this.material.VertexFloatSemantics = new[] { Material.VertexFloatSemantic.Position, Material.VertexFloatSemantic.CustomData0, Material.VertexFloatSemantic.CustomData1 };
            this.material.RenderStates.CullFaceEnable = false;
            this.material.ShadowType = ShadowTypeMask.None;
            this.material.ReflectionType = ReflectionType.None;
            this.material.DepthWriteEnabled = false;
#endif
            this.AutoClearNodeObjects = true;
            this.NodeObject.Material = material;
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
            if (NodeObject.Mesh != null)
            {
                NodeObject.Mesh.Release();
                NodeObject.Mesh = null;
            }
            if (material != null)
            {
                material.Release();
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
            var nodeObject = this.NodeObject;

            var capacity = underEntriesIterator.Count;
            if(indices == null || capacity != previousCapacity)
            {
                indices = MeshNodeObject.GenerateIndices(capacity);
                previousCapacity = capacity;
            }
            nodeObject.Alloc(capacity);
            nodeObject.SetIndices(indices);
            while (underEntriesIterator.MoveNext())
            {
                var p = underEntriesIterator.Current;
                var shadow = p.Key;
                AddShadow(shadow.GameObject.Transform.Translation, shadow.Radius * shadow.Focus, shadow.Radius, shadow.Opacity);
            }
            underEntries.Clear();
            UpdateNodeObjectTransformAsIdentity(nodeObject);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void AddShadow(Vector3 position, float innerRadius, float radius, float opacity)
        {
            var viewMatrix = RenderInfo.Current.RenderCamera.ViewMatrix;

            if ((position - viewMatrix.Translation).Length > maxDistance)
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

            var nodeObject = NodeObject;
            var vertices = nodeObject.Vertices;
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

            viewMatrix.TransformDirection(ref a, out a);
            viewMatrix.TransformDirection(ref b, out b);

            var pixels = 4; // approx. one LOD mip
            var viewport = RenderInfo.Current.RenderCamera.Viewport;
            var viewport_h = (viewport.bottom - viewport.top) / 2;
            var fov_scale = (float)(System.Math.Tan(RenderInfo.Current.RenderCamera.FieldOfView / 360 * (System.Math.PI / 2)) * 4);

            var z = (sampleCenter - viewMatrix.Translation).Length;
            var dist = (a.Y - b.Y) / fov_scale / z; // to tunable normalized screen size
            var size = pixels / viewport_h / dist; // desired size = pixels / height
            var scale = size / (2 * 0.5f);

            var customData = nodeObject.CustomData;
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
