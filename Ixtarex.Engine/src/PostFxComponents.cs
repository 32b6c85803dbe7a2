/*
 * Two scene components that push values into mesh materials. IBLManualOverrideComponent copies an
 * IBL probe's spherical-harmonic term, reflection cube map and optional box-projection bounds onto
 * every mesh of a list of game objects, and re-applies when its settings, proxy box or probe
 * change or when a material reports new data. MaterialAnimationComponent advances one curve per
 * track and groups tracks by material parameter name into helpers. Each helper is bound to a
 * matching parameter on scene meshes at start and, while started, writes the tracks' latest values
 * into it as a Vector3 or Vector4.
 */
using System;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
    // Not using [RequireComponent(typeof(Camera))] since the component should be
    // available also in the editor for the preview.
    [Component("Graphics/Lighting/IBL Manual Override")]
    [KeepInHeadlessMode(false)]
    public class IBLManualOverrideComponent : Component, IDisposable, IFastAccess
    {
        #region Fields

        private bool enableBoxProjection = false;

        private VolumeComponent proxyBox;
        private IBLProbeComponent probe;

        private List<GameObject> gameObjects;

        /// <summary>
        /// Set by every setting change and by Apply; the private Update re-applies on it and clears
        /// it, and OnUpdate clears it after its own re-apply.
        /// </summary>
        bool dirty = true;

        #endregion

        #region Properties

        [System.ComponentModel.Category("Box Projection")]
        public bool EnableBoxProjection
        {
            set
            {
                if (enableBoxProjection != value)
                {
                    enableBoxProjection = value;
                    dirty = true;
                }
            }
        }

        public void Dispose()
        {
            // Detaches every handler this component added: the proxy box's Changed and the
            // DataChanged of each listed mesh material, so those objects stop calling back into
            // it.
            if (proxyBox != null) proxyBox.Changed -= ProxyBoxChanged;
            if (gameObjects != null)
            {
                for (int i = 0; i < gameObjects.Count; i++)
                {
                    // GetAllMeshes returns a disposable collection, which the using block releases
                    // after the handlers are removed.
                    using (var meshes = gameObjects[i].GetAllMeshes())
                    {
                        meshes.Do(m => { if (m.Material != null) m.Material.DataChanged -= Material_DataChanged; });
                    }
                }
            }
        }

        private void ProxyBoxChanged(object sender, EventArgs e)
        {
            dirty = true;
        }

        [System.ComponentModel.Category("Box Projection")]
        public VolumeComponent ProxyBox
        {
            set
            {
                // The Changed subscription moves from the old box to the new one, so only the
                // current box marks the override dirty.
                if (proxyBox != value)
                {
                    if (proxyBox != null) proxyBox.Changed -= ProxyBoxChanged;
                    proxyBox = value;
                    if (proxyBox != null) proxyBox.Changed += ProxyBoxChanged;
                    dirty = true;
                }
            }
        }

        public IBLProbeComponent Probe
        {
            set
            {
                if (probe != value)
                {
                    probe = value;
                    dirty = true;
                }
            }
        }

        public List<GameObject> GameObjects
        {
            set
            {
                // Apply only sets dirty, so a new list takes effect on the next re-apply rather
                // than here.
                gameObjects = value;
                Apply();
            }
        }

        #endregion

        public void Apply()
        {
            dirty = true;
        }

        public override void OnActivate()
        {
            dirty = true;
        }

        public override void OnDeactivate()
        {
        }

        void Update()
        {
            // Nothing is applied until a probe is set, since both ApplyOverride overloads read its
            // coefficients and cube map.
            if (probe == null) return;

            bool updatedProbe = false;
            // A pending bake takes precedence over a cube-map render; either one makes the
            // materials refresh on this call even when no setting changed.
            if (probe.NeedsBakeNow)
            {
                probe.BakeProbe();
                updatedProbe = true;
            }
            else if (probe.NeedRenderToCubeMap)
            {
                probe.RenderToProbeMap();
                updatedProbe = true;
            }

            if (dirty || updatedProbe)
            {
                ApplyOverride(gameObjects);
                dirty = false;
            }
        }

        public override void OnUpdate()
        {
            // OnUpdate lets the probe check itself and re-applies only when a cube-map render is
            // needed; a dirty flag with no render stays set here.
            if (probe != null)
            {
                probe.CheckUpdate();
                if(probe.NeedRenderToCubeMap)
                {
                    probe.RenderToProbeMap();
                    ApplyOverride(gameObjects);
                    dirty = false;
                }
            }
        }

        private void Material_DataChanged()
        {
            // A material change re-applies the override to all listed objects, but only when no
            // full re-apply is already pending.
            if (dirty == false)
            {
                ApplyOverride(gameObjects);
                dirty = false;
            }
        }

        private void ApplyOverride(MeshComponent meshComponent, float mipmapCount, Vector3 normFactor, Matrix4 worldToProxyBox)
        {
            var material = meshComponent.Material;

            // Each SH channel is its first coefficient scaled by normFactor, that is, divided by
            // its second coefficient: Coeffs[0,0] = 2 and Coeffs[0,1] = 4 give X = 0.5. W is fixed
            // at 1.
            material.ShVector = new Vector4(probe.Coeffs[0, 0] * normFactor.X,
                                    probe.Coeffs[1, 0] * normFactor.Y,
                                    probe.Coeffs[2, 0] * normFactor.Z,
                                    1);
            material.ReflectionCubeMap = probe.ReflCubeMap;
            material.ReflectionCubeMapMipmapCount = mipmapCount;

            material.EnableBoxProjection = enableBoxProjection;
            // The box fields are written only when box projection is on, so proxyBox must be set
            // then; with it off, the material's EnableBoxProjection is false and its earlier box
            // values are left as they were.
            if (enableBoxProjection)
            {
                material.WorldToProxyBox = worldToProxyBox;
                material.ProxyBoxMax = Matrix4.VectorToPoint(proxyBox.Max);
                material.ProxyBoxMin = Matrix4.VectorToPoint(proxyBox.Min);
            }

            // Removing before adding keeps exactly one DataChanged handler per material however
            // often the override is applied; removing a handler that is not attached does nothing.
            material.DataChanged -= Material_DataChanged;
            material.DataChanged += Material_DataChanged;
        }

        private void ApplyOverride(List<GameObject> gos)
        {
            float mipmapCount = probe.ReflCubeMapMipmapCount;

            Vector3 normFactor = new Vector3(1.0f / probe.Coeffs[0, 1],
                                            1.0f / probe.Coeffs[1, 1],
                                            1.0f / probe.Coeffs[2, 1]);

            // With box projection on, the inverse of the proxy box owner's world transform maps
            // world positions into the box's space; otherwise the identity is passed and the
            // per-mesh overload does not write it.
            Matrix4 worldToProxyBox = (enableBoxProjection) ? proxyBox.OwnerGameObject.WorldTransform.Inverse : Matrix4.Identity;
            
            for (int i = 0; i < gos.Count; i++)
            {
                using (var meshes = gos[i].GetAllMeshes())
                {
                    meshes.Do(m => ApplyOverride(m, mipmapCount, normFactor, worldToProxyBox));
                }
            }
        }

        #region Aspect-generated code

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
    }

    // Material animation
    [Component("Animation/MaterialAnimation")]
    [KeepInHeadlessMode(false)]
    public class MaterialAnimationComponent : Component, IFastAccess
    {
        #region Fields

        /// <summary>
        /// True between Start and Stop; only then do the helpers write into material parameters,
        /// though the tracks' values advance either way.
        /// </summary>
        private bool started = false;
        private float timeSpeed = 1.0f;
        private List<MaterialAnimationTrack> tracks;
        /// <summary>
        /// One helper per distinct track Parameter name, rebuilt whenever Tracks is set.
        /// </summary>
        private List<MaterialAnimationParameterHelper> paramHelpers;

        #endregion

        #region Constructor

        public MaterialAnimationComponent()
        {
        }

        #endregion

        #region Methods

        [Verb(ShowInContext = false)]
        public void Start()
        {
            // With no tracks, Start returns without setting started.
            if (tracks == null || tracks.Count == 0)
                return;

            started = true;

            // Every MeshComponent in the scene is scanned for each helper. Each mesh whose
            // Material has a parameter named after the helper's first track, and of the helper's
            // type, overwrites helper.Parameter, so the last match wins; a helper with no match
            // keeps its previous Parameter.
            foreach (MaterialAnimationParameterHelper helper in paramHelpers)
            {
                var gomc = GameObject.AllComponents.OfType<MeshComponent>();

                foreach (MeshComponent mc in gomc)
                {
                    IMaterialParameter param = null;

                    var material = mc.Material;

                    if (!(material.Parameters.TryGetValue(helper.Tracks[0].Parameter, out param)) || param.ParamType != helper.ParameterType)
                        continue;

                    helper.Parameter = param;
                }
            }
        }

        [Verb(ShowInContext = false)]
        public void Stop()
        {
            //delete all dynamic created animationHelpers 
            if (started == true)
            {
                // Helpers are discarded, not unbound, so a Start after Stop binds nothing until
                // RecreateParameterHelpers runs again, as it does when Tracks is set.
                paramHelpers.Clear();

                foreach (MaterialAnimationTrack track in tracks)
                {
                    // Stop resets each track's LastValue but not its accumulated time, so the
                    // curves resume from where they were.
                    track.LastValue = 0f;
                }
            }

            started = false;
        }

        public override void OnStart()
        {
            // Each track's Curve must be set, since it is started here and sampled on every
            // update.
            if (tracks != null)
                tracks.ForEach(x => x.Curve.Start());

            if (paramHelpers != null)
            {
                foreach (MaterialAnimationParameterHelper helper in paramHelpers)
                {
                    var gomc = GameObject.AllComponents.OfType<MeshComponent>();

                    foreach (MeshComponent mc in gomc)
                    {
                        IMaterialParameter param = null;
                        // OnStart binds against each mesh's MaterialInstance, whereas Start binds
                        // against its Material.
                        MaterialInstance material = mc.MaterialInstance;

                        if (!(material.Parameters.TryGetValue(helper.Tracks[0].Parameter, out param)) || param.ParamType != helper.ParameterType)
                            continue;

                        helper.Parameter = param;
                    }
                }
            }
        }

        public override void OnStop()
        {
            //delete all dynamic created animationHelpers 
            if (started == true && this.IsCreated)
            {
                paramHelpers.Clear();

                foreach (MaterialAnimationTrack track in tracks)
                {
                    track.LastValue = 0f;
                }
            }
        }

        public override void OnEditorUpdate()
        {
            UpdateTracks(World.RealDeltaTime);
        }

        public override void OnUpdate()
        {
            // Both editor and play updates advance the tracks by real delta time, not world delta
            // time.
            UpdateTracks(World.RealDeltaTime);
        }

        private void UpdateTracks(Engine.Time time)
        {
            if (tracks == null)
                return;

            // Each track advances by the elapsed time times timeSpeed: a 0.016 s frame at speed 2
            // moves the curves 0.032 s.
            foreach (var track in tracks)
                track.UpdateLastValue(new Ixtarex.Engine.Time(time.Seconds * timeSpeed));

            if (started == true)
                foreach (MaterialAnimationParameterHelper helper in paramHelpers)
                    helper.Update();
        }

        protected void RecreateParameterHelpers()
        {
            if (tracks == null)
                return;

            List<MaterialAnimationParameterHelper> newHelpers = new List<MaterialAnimationParameterHelper>();

            // Tracks with no Parameter name are left out of every helper.
            var nonEmptyTracks = tracks.Where(y => y.Parameter != null);

            if (nonEmptyTracks.Count() > 0)
            {
                // ToLookup groups the tracks by name in order of first appearance. Within a group
                // they keep their list order, which decides which track feeds X, Y, Z and W.
                var colorOrParameter = nonEmptyTracks.ToLookup(x => x.Parameter).ToList();

                for (int i = 0; i < colorOrParameter.Count; i++)
                {
                    var tracksForParam = colorOrParameter.Select(x => x.ToList()).ToList()[i];

                    MaterialAnimationParameterHelper.ParameterValueType pType = MaterialAnimationParameterHelper.ParameterValueType.Other;
                    // Four or more tracks make a Vector4. Fewer make a Vector3 when the first
                    // track is on the Red, Green or Blue channel, and otherwise Other, which
                    // Update leaves alone. For example, three tracks on one name starting with Red
                    // give a Vector3, and a single All track gives Other.
                    if (tracksForParam.Count >= 4)
                        pType = MaterialAnimationParameterHelper.ParameterValueType.Vector4;
                    else if (tracksForParam.FirstOrDefault().Channel == MaterialAnimationTrack.ChannelMode.Red || tracksForParam.FirstOrDefault().Channel == MaterialAnimationTrack.ChannelMode.Green || tracksForParam.FirstOrDefault().Channel == MaterialAnimationTrack.ChannelMode.Blue)
                        pType = MaterialAnimationParameterHelper.ParameterValueType.Vector3;

                    // Parameter starts null and is bound later by Start or OnStart.
                    newHelpers.Add(new MaterialAnimationParameterHelper()
                    {
                        Tracks = tracksForParam,
                        ParameterType = pType,
                        Parameter = null,
                    });
                }
            }

            paramHelpers = newHelpers;
        }

        #endregion

        #region Properties

        [TemplateIgnore(true)]
        public Engine.Time Time
        {
            set
            {
                // Setting Time advances every track by that amount (times TimeSpeed) rather than
                // seeking to it.
                UpdateTracks(value);
            }
        }

        public float TimeSpeed
        {
            set
            {
                timeSpeed = value;
            }
        }

        [AllowNull(false)]
        public List<MaterialAnimationTrack> Tracks
        {
            set
            {
                tracks = value;

                RecreateParameterHelpers();
            }
        }

        #endregion

        #region Aspect-generated code

        // WARNING: This code is provided by aspect-generated.cs to build aspect (fast) calls.
        // Any change may break aspects or aspect generation.

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 2190838:
                    {
                        Time = (Ixtarex.Engine.Time)value;
                    }
                    break;
            }
        }

        #endregion
    }

    public class MaterialAnimationParameterHelper
    {
        public enum ParameterValueType
        {
            Vector3,
            Vector4,
            Other
        }

        public IMaterialParameter Parameter;
        public ParameterValueType ParameterType;
        public List<MaterialAnimationTrack> Tracks;

        public void Update()
        {
            // Components are taken from Tracks in list order, so a Vector3 helper needs at least
            // three tracks and a Vector4 at least four; Parameter must be bound and of the
            // matching parameter class for the cast to succeed.
            switch (ParameterType)
            {
                case ParameterValueType.Vector3:
                    ((ParameterVector3)Parameter).SetValue(new Vector3(Tracks[0].LastValue, Tracks[1].LastValue, Tracks[2].LastValue));
                    break;
                case ParameterValueType.Vector4:
                    ((ParameterVector4)Parameter).SetValue(new Vector4(Tracks[0].LastValue,
                        Tracks[1].LastValue,
                        Tracks[2].LastValue,
                        Tracks[3].LastValue));
                    break;
                default:
                    break;
            }
        }
    }

    public class MaterialAnimationTrack
    {
        #region Enums

        public enum ChannelMode
        {
            Red,
            Green,
            Blue,
            All,
        }

        public enum Vector4Param
        {
            X,
            Y,
            Z,
            W
        }

        #endregion

        #region Fields

        private float secondsFromStart;
        private string parameter;
        private ChannelMode channel;
        private Vector4Param axis;
        private Curve curve;

        #endregion

        #region Constructor

        public MaterialAnimationTrack()
        {
        }

        #endregion

        #region Properties

        [TemplateIgnore(true)]
        public float LastValue { set; get; }

        public void UpdateLastValue(Engine.Time time)
        {
            // Time accumulates across calls, so the sample point is the sum of all elapsed times
            // passed in; Curve must be set before this is called.
            secondsFromStart += ((float)time.Milliseconds) / 1000.0f;

            // The world's time speed is handed to the curve on every call, before sampling.
            curve.TimeSpeed = GameApplication.Instance.World.TimeSpeed;
            float val = curve.Sample(new Ixtarex.Engine.Time(secondsFromStart));

            LastValue = val;
        }

        public bool Loop
        {
            set
            {
                // Loop is dropped when no curve is set, so set Curve before Loop.
                if (curve != null)
                    curve.Loop = value;
            }
        }

        [Choice("ParameterNames")]
        public string Parameter
        {
            get { return parameter; }
            set
            {
                if (parameter != value)
                {
                    parameter = value;
                }
            }
        }

        public ChannelMode Channel
        {
            get { return channel; }
            set
            {
                if (channel != value)
                {
                    channel = value;
                }
            }
        }

        public Vector4Param Axis
        {
            set
            {
                if (axis != value)
                    axis = value;
            }
        }

        public Curve Curve
        {
            get { return curve; }
            set
            {
                if (curve != value)
                {
                    curve = value;
                }
            }
        }

        public Range<float> Values
        {
            set
            {
            }
        }

        #endregion
    }
}
