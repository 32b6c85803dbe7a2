using System.Collections.Generic;
using System.Linq;

using Ixtarex.Engine;

namespace Ixtarex.Engine
{
    [Component("Graphics/LOD", false)]
    [KeepInHeadlessMode(false)]
    public class LODComponent : Component
    {
        #region types

        public class LodOptimizedInfos
        {
            private float maxDistanceSq;
            private float maxDistanceWithHysteresisSq;

            public float MaxDistanceSq
            {
                get { return maxDistanceSq; }
                set { maxDistanceSq = value; }
            }
            public float MaxDistanceWithHysteresisSq
            {
                get { return maxDistanceWithHysteresisSq; }
                set { maxDistanceWithHysteresisSq = value; }
            }
        }

        public class LodPreset
        {
            protected LodOptimizedInfos optimizedInfos = new LodOptimizedInfos();
            public LodOptimizedInfos OptimizedInfos { get { return optimizedInfos; } }
            
            protected float maxDistance;
            public float MaxDistance
            {
                get { return maxDistance; }
                set { maxDistance = value; RecalculateOptimizedLod(); }
            }

            protected float hysteresis;
            public float Hysteresis
            {
                get { return hysteresis; }
                set { hysteresis = value; RecalculateOptimizedLod(); }
            }

            protected void RecalculateOptimizedLod()
            {
                optimizedInfos.MaxDistanceSq = maxDistance * maxDistance;
                optimizedInfos.MaxDistanceWithHysteresisSq = (maxDistance + hysteresis) * (maxDistance + hysteresis);
            }
        }

        public class CustomLodDefinition
        {
            private LodPreset lodPreset;
            public LodPreset LodPreset { get { return lodPreset; } set { lodPreset = value; } }
            private GameObject lodGO;
            public GameObject LodGO { set { lodGO = value; } }
        }

        #endregion types

        #region attributes

        private List<CustomLodDefinition> customLods = null;
        public List<CustomLodDefinition> CustomLods
        {
            get { return customLods; }
            set
            {
                if (value != null && value.Count <= 12)
                {
                    customLods = value;
                }
                else
                {
                    customLods = null;
                }
            }
        }

        private List<GameObject> presetLodObjects = null;
        public List<GameObject> PresetLodObjects
        {
            set
            {
                // ensure there are not too many LODs (not counting LOD0)
                if(value != null && value.Count <= 12)
                {
                    presetLodObjects = value;
                }
                else
                {
                    presetLodObjects = null;
                }
            }
        }

        protected LODPresetComponent preset;
        protected bool presetDirty;
        protected string lodPreset;
        public string LodPresetName
        {
            get { return lodPreset; }
            set
            {
                if (lodPreset != value)
                {
                    lodPreset = value;
                    presetDirty = true;
                }
            }
        }

        protected int currentLod;
        public int CurrentLod { get { return currentLod; } }

        #endregion attributes

        #region methods

        private void RemoveSkippedLodsMeshes()
        {
            for (int i = 0; i < Owner.Children.Count; i++)
            {
                var child = Owner.Children[i];
                int childLod;
                bool skipChild;

                if (int.TryParse(child.Name, out childLod))
                {
                    int skip;
                    if (lodPreset == null || !LODPresetComponent.SkipLodByPreset.TryGetValue(lodPreset, out skip))
                    {
                        skip = 0;
                    }

                    if (customLods != null && skip < customLods.Count)
                    {
                        skip = customLods.Count;
                    }

                    skipChild = childLod < skip;
                }
                else
                {
                    skipChild = false;
                }

                if (skipChild)
                {
                    MeshComponent mesh = child.GetComponent<MeshComponent>();
                    if (mesh != null)
                    {
                        child.RemoveComponent(mesh);
                    }
                }
                else
                {
                    break;
                }
            }
        }

        protected override void OnCreate()
        {
            // hide all the LODs
            for (int i = 0; i < Owner.Children.Count; i++)
            {
                Owner.Children[i].Visible = false;
            }

            // display LOD0 if existing
            if (Owner.Children.Count > 0)
            {
                Owner.Children[0].Visible = true;
            }
        }

        public override void OnPostStart()
        {
            UpdatePreset();
            preset = GetComponent<LODPresetComponent>();
            RemoveSkippedLodsMeshes();
        }

        public override void OnPostUpdate()
        {
#if LOD_DEBUG || gLOD_DEBUG || DEBUG 
            // skip LODing if needed (debug buildtypes)
            if (Settings.Performance.DisableLODs)
            {
                return;
            }
#endif

            switch (Renderer.CurrentFrameType)
            {
                case FrameType.GBuffer:
                case FrameType.ShadowMap:
                case FrameType.Water:
                case FrameType.Reflections:
                case FrameType.Decal:
                case FrameType.DepthOnly:
                    SelectLod();
                    break;
            }
        }

        public virtual void EnableLod(int lod)
        {
            if(lod >= Owner.Children.Count)
            {
                return;
            }
            GameObject LodObject = Owner.Children[lod];
            LodObject.Visible = true;
            MeshComponent mesh = LodObject.GetComponent<MeshComponent>();
            if (mesh != null)
            {
                mesh.Enabled = true;
            }
        }

        public virtual void DisableLod(int lod)
        {
            if (lod >= Owner.Children.Count)
            {
                return;
            }
            GameObject LodObject = Owner.Children[lod];
            LodObject.Visible = false;
            MeshComponent mesh = LodObject.GetComponent<MeshComponent>();
            if (mesh != null)
            {
                mesh.Enabled = false;
            }
        }

        protected void DisableAllLods()
        {
            for(int i = 0; i < Owner.Children.Count; i++)
            {
                DisableLod(i);
            }
        }

        protected void UpdatePreset()
        {
            if (presetDirty)
            {
                presetDirty = false;

                // if the preset does not exist yet, create it
                preset = GetComponent<LODPresetComponent>();
                if (preset == null)
                    preset = (LODPresetComponent)Owner.AddComponent(mono: typeof(LODPresetComponent), component: null);

                // apply the preset
                if (preset != null)
                    preset.PresetName = lodPreset;
            }
        }

        #endregion methods

        /// <summary>
        /// The level of the camera's distance: the LOD settings (the custom LODs' presets, else the
        /// preset component's) give, in order, the distance past which the next level shows. A
        /// level is left for a farther one only past that distance plus its hysteresis. Levels
        /// that the preset skips are never shown.
        /// </summary>
        protected virtual void SelectLod()
        {
            CameraComponent camera = World != null ? World.MainCamera : null;
            IList<LodPreset> settings = customLods != null ? customLods.Select(lod => lod.LodPreset).ToList() : preset != null ? preset.PresetSettings : null;
            if (camera == null || camera.GameObject == null || settings == null)
            {
                return;
            }

            float distanceSq = Vector3.DistanceSq(camera.GameObject.WorldPosition, GameObject.WorldPosition);
            int lod = 0;
            for (int i = 0; i < settings.Count; i++)
            {
                LodOptimizedInfos infos = settings[i].OptimizedInfos;
                if (distanceSq > (currentLod <= i ? infos.MaxDistanceWithHysteresisSq : infos.MaxDistanceSq))
                {
                    lod = i + 1;
                }
            }

            int skip;
            if (lodPreset != null && LODPresetComponent.SkipLodByPreset.TryGetValue(lodPreset, out skip) && lod < skip)
            {
                lod = skip;
            }

            if (lod != currentLod)
            {
                DisableLod(currentLod);
                EnableLod(lod);
                currentLod = lod;
            }
        }
	}
}
