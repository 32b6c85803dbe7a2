using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.Rendering;
using Ixtarex.Util;
using Ixtarex.Util.Configuration;
using static Ixtarex.Engine.Material;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Base for lighting probes. The environment map is loaded on activation and stops being
    /// sampled on deactivation.
    /// </summary>
    public abstract class IBLProbeComponent : VolumeComponent, IDisposable, IFastAccess
    {
        private Texture envMap;
        private Color envMapAverageColor;
        protected string envMapPath;
        private int envMapSize;
        private int envMapSupersamplingOrder;
        private string panoramaPath;
        private float transitionLength;

        /// <summary>
        /// The environment maps the probes hold, one a held map.
        /// </summary>
        private static int _refreshableCount;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            // Goes through the setter so that _refreshableCount is decremented.
            EnvMap = null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
            LoadEnvMap();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
            // The texture stays loaded but is not sampled. Activation loads it again through
            // LoadEnvMap.
            envMap?.EnableSampling(false);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadEnvMap()
        {
            EnvMap = Texture.LoadAsset(envMapPath, new LoadParams(false, false, true));

            // The mip count comes from envMapSize, not from the loaded texture's dimensions.
            if (envMap != null)
                envMap.mipmapLevelsCount = envMap.ComputeMipmapLevelsCount(envMapSize, envMapSize);
        }

        [Browsable(false)]
        public Texture EnvMap
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => envMap;
            set
            {
                // Keeps _refreshableCount at one per held map. For example, null to A adds 1, A to
                // B nets 0, A to null subtracts 1, and reassigning A changes nothing.
                if (envMap != null && envMap != value)
                    _refreshableCount--;

                if (value != null && value != envMap)
                    _refreshableCount++;

                envMap = value;
            }
        }

        private bool False
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get => false;
        }

        /// <summary>
        /// EnabledIf names the False property, which always returns false, so these fields are
        /// always disabled in the editor.
        /// </summary>
        [EnabledIf("False")]
        [FileName("DDS Cube Map", "*.dds")]
        public string EnvMapPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                envMapPath = value;
                // Changing the path reloads the map at once.
                LoadEnvMap();
            }
        }

        [EnabledIf("False")]
        public Color EnvMapAverageColor
        {
            get => envMapAverageColor;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => envMapAverageColor = value;
        }

        public int EnvMapSize
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                envMapSize = value;

                // A map that is already loaded gets its mip count recomputed immediately;
                // otherwise the new size applies at the next load.
                if (envMap != null)
                    envMap.mipmapLevelsCount = envMap.ComputeMipmapLevelsCount(value, value);
            }
        }

        public int EnvMapSupersamplingOrder
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => envMapSupersamplingOrder = value;
        }

        [FileName("DDS Equirectangular Panorama", "*.dds")]
        [Category("External Source")]
        public string PanoramaPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                panoramaPath = value;
            }
        }

        [Browsable(false)]
        public override float TransitionLength
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => transitionLength = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected IBLProbeComponent()
        {
        }

        [DllImport("__Internal", EntryPoint = "IBLProbeComponent_BakeSH", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IBLProbeComponent_BakeSH(IntPtr cubeMap, IntPtr coeffs, int coeffsPerChannel);

        [DllImport("__Internal", EntryPoint = "IBLProbeComponent_RenderPanoramaToCubeMap", CallingConvention = CallingConvention.Cdecl)]
        private static extern void IBLProbeComponent_RenderPanoramaToCubeMap(IntPtr cubeMap, [MarshalAs(UnmanagedType.LPStr)] string panoramaPath);

        private readonly float[,] coeffs = new float[3, 9];
        private Texture bakedEnvMap;
        private string renderedPanoramaPath;
        private bool needRenderToCubeMap;

        /// <summary>
        /// The spherical harmonics of the environment map, nine a colour channel (red, green,
        /// blue), as the last bake left them.
        /// </summary>
        [Browsable(false)]
        public float[,] Coeffs
        {
            get => coeffs;
        }

        /// <summary>
        /// The cube map that the probe's reflections sample: its environment map.
        /// </summary>
        [Browsable(false)]
        public Texture ReflCubeMap
        {
            get => envMap;
        }

        [Browsable(false)]
        public float ReflCubeMapMipmapCount
        {
            get => envMap != null ? envMap.mipmapLevelsCount : 0;
        }

        /// <summary>
        /// True while the environment map has changed since the last bake of its harmonics.
        /// </summary>
        [Browsable(false)]
        public bool NeedsBakeNow
        {
            get => envMap != null && envMap != bakedEnvMap;
        }

        /// <summary>
        /// Projects the environment map on the spherical harmonics (Coeffs).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe void BakeProbe()
        {
            if (envMap == null)
                return;
            fixed (float* values = coeffs)
                IBLProbeComponent_BakeSH(envMap.Handle, (IntPtr)values, coeffs.GetLength(1));
            bakedEnvMap = envMap;
        }

        /// <summary>
        /// True once CheckUpdate found a panorama that the cube map does not show yet.
        /// </summary>
        [Browsable(false)]
        public bool NeedRenderToCubeMap
        {
            get => needRenderToCubeMap;
        }

        /// <summary>
        /// A probe with an external panorama renders it into its cube map when the panorama (or
        /// the map) changed since the last render.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckUpdate()
        {
            needRenderToCubeMap = envMap != null && !string.IsNullOrEmpty(panoramaPath)
                && (panoramaPath != renderedPanoramaPath || envMap != bakedEnvMap);
        }

        /// <summary>
        /// Renders the panorama into the cube map, then bakes the harmonics of what it shows now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RenderToProbeMap()
        {
            needRenderToCubeMap = false;
            if (envMap == null)
                return;
            IBLProbeComponent_RenderPanoramaToCubeMap(envMap.Handle, panoramaPath);
            renderedPanoramaPath = panoramaPath;
            BakeProbe();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private static System.Collections.Generic.Dictionary<FastTokenKey, int> __FastAccessMap;
    }
}
