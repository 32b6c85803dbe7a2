/*
 * Chooses the environment map for lighting before each render from the registered probes. Local
 * probes with positive influence at the true camera are sorted by distance from the point of
 * interest (or the camera), nearest first. The global probe fills in when local coverage is weak.
 * BlendEnvMaps then weighs up to K + 1 entries and hands the heaviest map and its average colour
 * to IBLManager. The blend material and the two render targets are created lazily, and the target
 * format depends on the blend mode that UpdateMaterials picks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.Rendering;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Util.RP;
using static Ixtarex.Engine.Material;

namespace Ixtarex.Engine
{
    [Component("Graphics/Lighting/IBL Manager", true)]
    [KeepInHeadlessMode(false)]
    public partial class IBLManagerComponent : Component, IDisposable, IFastAccess
    {
        private float _emissivityScale = 0.0f;
        private EnvMapBlendMode envMapBlendMode;
        private int blendedEnvMapSize;
        private IBLGlobalProbeComponent globalProbe;
        private GameObject poi;
        private bool debugForceBlend;
        private List<IBLProbeComponent> Probes = new List<IBLProbeComponent>();
        /// <summary>
        /// At most K + 1 = 4 entries take weight in a blend.
        /// </summary>
        private const int K = 3;
        private string[] techniqueNames = new string[] {"BlendEnvMap2", "BlendEnvMap3", "BlendEnvMap4"};

        /// <summary>
        /// Indexed by map count; there are no names at 0 and 1.
        /// </summary>
        private string[] envMapParamNames = new string[]
            {null, null, "envMap2", "envMap3", "envMap4", "envMap3b", "envMap4b"};

        private string[] weightParamNames = new string[] {null, null, "weight2", "weight3", "weight4"};
        private static bool lowEndMode;
        private static readonly Properties _properties = new Properties();

        /// <summary>
        /// While low-end mode is on, IBL env-map sampling is also switched off in the shared
        /// lighting properties.
        /// </summary>
        public static bool LowEndMode
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                lowEndMode = value;
                _properties.Get<LightingProperties>().SampleIBLEnvMap = value == false;
            }
        }

        public static IEnvMapConfig EnvMapConfig { get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        static IBLManagerComponent()
        {
            // Read once from the current IEnvMapConfig context, when the type is first used.
            EnvMapConfig = Contexts<IEnvMapConfig>.currents.Get();
        }

        private Material envMapBlendMaterial;
        private TechniqueModifier posFacesTechMod;
        private TechniqueModifier negFacesTechMod;
        private List<RenderTarget> envMapBlendTargets;

        [Category("Generation")]
        public float EmissivityScale
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _emissivityScale = value;
        }

        /// <summary>
        /// Runs only while no material exists. It first tries the one-pass set, BlendEnvMap4, and
        /// keeps it if BlendEnvMap5 is also present. Otherwise it tries the two-pass set,
        /// BlendEnvMipmap4 and BlendEnvMap2, kept if BlendEnvMipmap5 exists. With neither, the
        /// material stays null and no technique modifiers are made.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateMaterials()
        {
            if (envMapBlendMaterial == null)
            {
                envMapBlendMaterial =
                    new Material("envmap_blend.material_set", new string[1] { $"BlendEnvMap{1 + K}" });
                if (envMapBlendMaterial != null && envMapBlendMaterial.HasTech($"BlendEnvMap{2 + K}"))
                    envMapBlendMode = EnvMapBlendMode.OnePassPerMipmapLevel;
                else
                {
                    envMapBlendMaterial?.Dispose();
                    envMapBlendMaterial = new Material("envmap_blend.material_set",
                        new string[] { $"BlendEnvMipmap{1 + K}", $"BlendEnvMap{2}" });
                    if (envMapBlendMaterial != null && envMapBlendMaterial.HasTech($"BlendEnvMipmap{2 + K}"))
                        envMapBlendMode = EnvMapBlendMode.TwoPassPerMipmapLevel;
                    else
                    {
                        envMapBlendMaterial?.Dispose();
                        envMapBlendMaterial = null;
                        return;
                    }
                }

                posFacesTechMod = new TechniqueModifier(envMapBlendMaterial, "POSITIVE_FACES");
                negFacesTechMod = new TechniqueModifier(envMapBlendMaterial, "NEGATIVE_FACES");
            }
        }

        /// <summary>
        /// posFacesTechMod stands for all three fields, because UpdateMaterials sets them together.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseMaterials()
        {
            if (posFacesTechMod != null)
            {
                posFacesTechMod.ReleaseAll();
                negFacesTechMod.ReleaseAll();
                envMapBlendMaterial.Dispose();

                posFacesTechMod = null;
                negFacesTechMod = null;
                envMapBlendMaterial = null;
            }
        }

        /// <summary>
        /// Builds two targets only when a size is set and none exist yet. A size of zero leaves
        /// envMapBlendTargets null, which makes OnBeforeRender skip blending.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateTargets()
        {
            if (blendedEnvMapSize != 0 && envMapBlendTargets == null)
            {
                envMapBlendTargets = new List<RenderTarget>(2);

                for (int i = 0; i < 2; i++)
                {
                    // Depends on envMapBlendMode, so UpdateMaterials must run first. One-pass mode
                    // uses a square 2D RGBA texture, two-pass mode a cube map, both
                    // blendedEnvMapSize on a side, with mipmaps.
                    Texture texture = envMapBlendMode == EnvMapBlendMode.OnePassPerMipmapLevel
                        ? Texture.Create("envMapBlend" + i, blendedEnvMapSize, blendedEnvMapSize, PixelFormat.R8G8B8A8, true)
                        : Texture.CreateCube("envMapBlend" + i, blendedEnvMapSize, blendedEnvMapSize, PixelFormat.R8G8B8A8, true);

                    RenderTarget renderTarget = new RenderTarget(texture);
                    envMapBlendTargets.Add(renderTarget);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseTargets()
        {
            if (envMapBlendTargets != null)
            {
                envMapBlendTargets[0].Dispose();
                envMapBlendTargets[1].Dispose();
                envMapBlendTargets = null;
            }
        }

        /// <summary>
        /// Drops the targets so that the next render rebuilds them at the new size.
        /// </summary>
        public int BlendedEnvMapSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                blendedEnvMapSize = value;
                ReleaseTargets();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            EmissivityScale = 0.0f;
        }

        [TemplateIgnore(true)]
        private IBLGlobalProbeComponent GlobalProbe
        {
            // Disposes the previous global probe, which clears its env map, before storing the new
            // one. RegisterProbe assigns the field directly and disposes nothing.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                globalProbe?.Dispose();
                globalProbe = value;
            }
        }

        public GameObject POI
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                poi = value;
            }
        }

        [TemplateIgnore(true)]
        public bool DebugForceBlend
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                debugForceBlend = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            ReleaseTargets();
            ReleaseMaterials();
        }

        /// <summary>
        /// A second global probe replaces the first. A local probe registered twice is listed
        /// twice.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RegisterProbe(IBLProbeComponent probe)
        {
            if (probe is IBLGlobalProbeComponent)
                globalProbe = (IBLGlobalProbeComponent)probe;
            else
                Probes.Add(probe);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnregisterProbe(IBLProbeComponent probe)
        {
            if (probe == globalProbe)
                globalProbe = null;
            else
                Probes.Remove(probe);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBeforeRender(RenderInfo renderInfo)
        {
            if (renderInfo.Camera == null)
                return;

            UpdateTargets();

            if (envMapBlendTargets != null)
            {
                float maxInfluenceWeight = 0.0f;
                List<EnvMapBlendEntry> list = null;

                foreach (IBLProbeComponent probe in Probes)
                {
                    // Influence is measured at the true camera, while the sort distance uses the
                    // point of interest when one is set.
                    float influenceWeight = probe.GetInfluenceFactor(renderInfo.TrueCamera);
                    if (influenceWeight > 0.0f)
                    {
                        Vector3 position =
                            poi != null ? poi.WorldPosition : renderInfo.Camera.GameObject.WorldPosition;
                        float distance = Vector3.Distance(position, probe.GameObject.WorldPosition);
                        if (list == null)
                            list = new List<EnvMapBlendEntry>(K + 1);
                        list.Add(new EnvMapBlendEntry(probe, distance, influenceWeight));

                        maxInfluenceWeight = System.Math.Max(maxInfluenceWeight, influenceWeight);
                    }
                }

                // Sorts only when there is more than one entry, or when DebugForceBlend forces it.
                if (list != null && (list.Count > 1 || debugForceBlend))
                {
                    list.Sort((entry1, entry2) => entry1.Distance.CompareTo(entry2.Distance));
                }

                // Example: a best local influence of 0.5 appends the global probe last, where it
                // takes the remaining weight. With no local entries and no global probe, an entry
                // with a null probe is added, and BlendEnvMaps then applies nothing.
                if (list == null || (maxInfluenceWeight < 0.98f && globalProbe != null))
                {
                    list ??= new List<EnvMapBlendEntry>(K + 1);
                    list.Add(new EnvMapBlendEntry(globalProbe, 0.0f, 1.0f));
                }

                BlendEnvMaps(list);
            }
        }

        /// <summary>
        /// Nearest first, each probe covers what the probes before it left uncovered by its
        /// influence; the last one takes the rest, so the weights add up to 1. At most K + 1 maps
        /// blend. The heaviest one is the environment map in use.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BlendEnvMaps(List<EnvMapBlendEntry> list)
        {
            int count = System.Math.Min(list.Count, K + 1);
            float uncovered = 1.0f;
            EnvMapBlendEntry heaviest = null;
            for (int i = 0; i < count; i++)
            {
                EnvMapBlendEntry entry = list[i];
                // Example with influences 0.6 and 0.5 followed by the global probe: weights 0.6,
                // then 0.4 × 0.5 = 0.2, then the last entry takes the remaining 0.2.
                entry.BlendWeight = i == count - 1 ? uncovered : uncovered * entry.InfluenceWeight;
                uncovered -= entry.BlendWeight;
                // The strict comparison means a tie keeps the earlier, nearer entry.
                if (heaviest == null || entry.BlendWeight > heaviest.BlendWeight)
                    heaviest = entry;
            }

            if (heaviest != null && heaviest.Probe != null)
                ApplyEnvMap(heaviest.Probe.EnvMap, heaviest.Probe.EnvMapAverageColor);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ApplyEnvMap(Texture envMap, Color avgColor)
        {
            IBLManager.EnvMap = envMap;
            IBLManager.EnvMapAverageColor = avgColor;
        }

        private class EnvMapBlendEntry
        {
            public IBLProbeComponent Probe;
            public float Distance;
            public float InfluenceWeight;
            public float BlendWeight;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public EnvMapBlendEntry(IBLProbeComponent probe, float distance, float influenceWeight)
            {
                Probe = probe;
                Distance = distance;
                InfluenceWeight = influenceWeight;
            }
        }

        /// <summary>
        /// Disposes the targets and unsubscribes SupersampleForIBL in both branches; the materials
        /// are kept.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseDeviceResources()
        {
            if (envMapBlendTargets == null)
            {
                Texture.OnFramesToLoad -= SupersampleForIBL;
                return;
            }

            envMapBlendTargets[0].Dispose();
            envMapBlendTargets[1].Dispose();
            envMapBlendTargets = null;
            Texture.OnFramesToLoad -= SupersampleForIBL;
        }

        /// <summary>
        /// Materials must come before targets, because the target format depends on
        /// envMapBlendMode.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RestoreDeviceResources()
        {
            UpdateMaterials();
            UpdateTargets();
            Texture.OnFramesToLoad += SupersampleForIBL;
        }

        /// <summary>
        /// Textures are still loading: the blend targets are made again at the next render, so
        /// the blend draws from the maps once they are loaded.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SupersampleForIBL(int framesToLoad)
        {
            if (framesToLoad > 0)
                ReleaseTargets();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private enum EnvMapBlendMode
        {
            OnePassPerMipmapLevel,
            TwoPassPerMipmapLevel,
        }

        private static Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
