/*
 * Keeps per-object irradiance sample points for components that provide materials, and computes
 * the irradiance-based multipliers on those materials' parameters. Add and remove notifications
 * are only queued under a lock. ProcessProviderQueue later drains the queue and applies each item
 * to two maps, object to SamplePoint and component to SamplePoint, which must stay consistent.
 * Each SamplePoint holds one Entry per component, and each Entry holds 27 parameters per material.
 * SetParametersValue fills their multipliers from folded coefficients, the dominant direction and
 * an intensity. SamplePoint reaches its manager through a static Parent set by its Manager setter,
 * which all SamplePoints share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.IO;
using System.Diagnostics;

namespace Ixtarex.Engine
{
    using Ixtarex.Engine.Irradiance;
    using Util;

    [Component("Graphics/IrradianceManager", true)]
    [KeepInHeadlessMode(false)]
    public partial class IrradianceManagerComponent : Component, IComponentSystem
    {
        #region IComponentSystem
        /// <summary>
        /// Built from IMaterialProvider, the component type that the queued items and Entry work
        /// with.
        /// </summary>
        ComponentGroup IComponentSystem.Group
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return ComponentGroup.Create(typeof(IMaterialProvider));
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IComponentSystem.OnComponentAdded(Component component)
        {
            // The lock guards the queue against ProcessProviderQueue draining it at the same
            // moment. The actual map updates happen later, when the queue is processed.
            lock (componentQueue)
            {
                componentQueue.Enqueue(new ComponentQueueItem()
                {
                    Action = ComponentQueueItem.ActionType.Add,
                    Component = component
                });
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IComponentSystem.OnComponentRemoved(Component component)
        {
            // Removals are queued like additions, so an add followed by a remove of one component
            // is applied in that order.
            lock (componentQueue)
            {
                componentQueue.Enqueue(new ComponentQueueItem()
                {
                    Action = ComponentQueueItem.ActionType.Remove,
                    Component = component
                });
            }
        }
        #endregion

        #region Fields
        /// <summary>
        /// The object for the extra sample point that SamplePoint.Manager builds from the root's
        /// components.
        /// </summary>
        private GameObject globalProbePosition;

        /// <summary>
        /// The root of the component's world, whose components the sample points light.
        /// </summary>
        private GameObject Root
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return World.Root; }
        }
        private string moduleFileName;
        /// <summary>
        /// Pushed to manager when set, but only if manager already exists. Otherwise the value is
        /// just stored.
        /// </summary>
        private float colorSaturation = 1f;
        private float intensityScale = 1f;

        /// <summary>
        /// One point per object, so several material-providing components on the same object share
        /// one point.
        /// </summary>
        private Dictionary<GameObject, SamplePoint> samplePoints = new Dictionary<GameObject, SamplePoint>();
        /// <summary>
        /// Maps each component to the point holding its Entry. It is used on removal and for
        /// parameter refreshes, and SamplePoint.AddIrradianceComponent also writes it.
        /// </summary>
        private Dictionary<Component, SamplePoint> irradianceComponents = new Dictionary<Component, SamplePoint>();
        /// <summary>
        /// A pending change. The queue keeps items in the order they arrived.
        /// </summary>
        struct ComponentQueueItem {
            public ActionType Action;
            public Component Component;
            public enum ActionType
            {
                Add,
                Remove,
                Update
            }
        }
        private Queue<ComponentQueueItem> componentQueue = new Queue<ComponentQueueItem>();

        /// <summary>
        /// Threshold for SetParametersValue: a slot whose direction score is below 1 -
        /// dominantMultiplier gets multiplier 0.
        /// </summary>
        private float dominantMultiplier;
        private IrradianceManager manager;
        #endregion
        
        #region Properties
        public GameObject GlobalProbePosition { set { globalProbePosition = value; } }

        [FileName("Irradiance Modules", "*.irr", MustExist = false)]
        public virtual string ModuleFileName
        {
            get { return moduleFileName; }
            set
            {
                moduleFileName = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateModule()
        {
            // Each point's Update returns at once unless MightUpdateDirty.Dirty is set.
            foreach (var item in samplePoints)
            {
                item.Value.Update();
            }
        }

        [Category("Adjustment")]
        public float ColorSaturation
        {
            get { return colorSaturation; }
            set
            {
                colorSaturation = value;

                if (manager != null)
                    manager.ColorSaturation = colorSaturation;
            }
        }

        [Category("Adjustment")]
        public float IntensityScale
        {
            get
            {
                return intensityScale;
            }
            set
            {
                intensityScale = value;

                // As with ColorSaturation, the value reaches manager only if it exists at the time
                // of the set.
                if (manager != null)
                    manager.IntensityScale = intensityScale;
            }
        }

        #endregion

        #region Methods
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessProviderQueue()
        {
            ComponentQueueItem[] processComponents;

            lock (componentQueue)
            {
                // Takes a snapshot and clears the queue inside the lock, then processes outside
                // it. Notifications that arrive meanwhile wait for the next call.
                processComponents = componentQueue.ToArray();
                componentQueue.Clear();
            }

            foreach (var item in processComponents)
            {
                switch (item.Action)
                {
                    case ComponentQueueItem.ActionType.Add:
                        AddIrradianceComponent(item.Component);
                        break;

                    case ComponentQueueItem.ActionType.Remove:
                        RemoveIrradianceComponent(item.Component);
                        break;

                    case ComponentQueueItem.ActionType.Update:
                        UpdateIrradianceComponent(item.Component);
                        break;
                }
            }
        }
        
        /// <summary>
        /// Finds or creates the object's point and adds an Entry for the component, then writes
        /// both maps. It needs SamplePoint.Manager to have been set, since
        /// SamplePoint.AddIrradianceComponent writes through the static Parent. Adding the same
        /// component twice gives two Entries under one map key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddIrradianceComponent(Component component)
        {
            SamplePoint samplePoint;

            if (!samplePoints.TryGetValue(component.GameObject, out samplePoint))
            {
                samplePoint = new SamplePoint(component.GameObject);

                samplePoint.AddIrradianceComponent(component);
            }
            else
            {
                samplePoint.AddIrradianceComponent(component);
            }

            samplePoints[component.GameObject] = samplePoint;
            irradianceComponents[component] = samplePoint;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateIrradianceComponent(Component component)
        {
            SamplePoint samplePoint;

            // A component whose object has no point is ignored.
            if (samplePoints.TryGetValue(component.GameObject, out samplePoint))
            {
                samplePoint.UpdateEntryParameters(component);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveIrradianceComponent(Component component)
        {
            // A null component is only logged, and both maps are left untouched.
            if (component == null)
            {
                Log.Error("IrradianceManagerComponent.RemoveProvider ERROR Component is null!");
            }
            else
            {
                SamplePoint samplePoint;
                // A component never added has no map entry and is ignored.
                if (!irradianceComponents.TryGetValue(component, out samplePoint))
                {
                }
                else
                {
                    // if you remove the last provider from a sample point, remove the sample point
                    samplePoint.RemoveIrradianceComponent(component);

                    irradianceComponents.Remove(component);

                    // Once the last Entry is gone, the point is dropped, so a later add for this
                    // object creates a fresh one.
                    if (samplePoint.ComponentCount == 0)
                    {
                        samplePoints.Remove(component.GameObject);
                    }
                }
            }
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void IrradianceManagerComponent_OnMaterialsChanged(object sender, EventArgs e)
        {
            // Irradiance module needs to be regenerated in order to update values w.r.t. to randomized spread range
            foreach (var item in irradianceComponents)
            {
                // Rebuilds the parameter array of every registered component. Each lookup goes
                // through the component map again, inside UpdateEntryParameters.
                item.Value.UpdateEntryParameters(item.Key);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearIrradianceCache()
        {
            // Runs the same pass as UpdateModule: each point's Update, each gated by the dirty
            // flag.
            foreach (var samplepoint in samplePoints)
            {
                samplepoint.Value.Update();
            }
        }
        #endregion

        #region Events
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnBefore3DRender(RenderInfo renderInfo)
        {
        }
        #endregion

        #region Properties
        public float DominantMultiplier
        {
            set { dominantMultiplier = value; }
        }

        public IrradianceManager Manager
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Throws InvalidOperationException until manager is set. SamplePoint.Update reads
                // through this getter, so it fails until then.
                if (manager == null)
                {
                    throw new InvalidOperationException("Attempt to get manager before it is created.");
                }
                return manager;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private set
            {
                manager = value;
            }
        }
        #endregion
        
        private partial class SamplePoint
        {
            /// <summary>
            /// Static, so every SamplePoint of every manager uses the manager set last.
            /// </summary>
            private static IrradianceManagerComponent Parent;
            public static IrradianceManagerComponent Manager
            {
                // Records the parent and builds a point at the global probe object from the
                // IMaterialProvider components on the world root. It then hooks ComponentAdded so
                // that components added to the root later join that point. This point is never put
                // in samplePoints, but its components do appear in irradianceComponents.
                set
                {
                    Parent = value;

                    var samplePoint = new SamplePoint(Parent.globalProbePosition);

                    foreach (var component in Parent.Root.Components)
                    {
                        if (component is IMaterialProvider)
                        {
                            samplePoint.AddIrradianceComponent(component);
                        }
                    }
                    Parent.Root.ComponentAdded += samplePoint.AddIrradianceComponent;
                }
            }

            private GameObject myObject;
            public GameObject GameObject {
                [MethodImpl(MethodImplOptions.NoInlining)]
                get { return myObject; }
                [MethodImpl(MethodImplOptions.NoInlining)]
                private set { myObject = value; }
            }

            public Vector3 Position {
                [MethodImpl(MethodImplOptions.NoInlining)]
                set
                {
                    // Writes the position into the computation's module, then copies the
                    // computation's folded coefficients, which Update hands to every Entry.
                    Computation.Module.Sample3.Position = value;
                    FoldedParameters = Computation.FoldedParameters;
                }
            }

            /// <summary>
            /// One per material-providing component. Its Parameters array holds 27 slots for each
            /// material that uses the irradiance manager.
            /// </summary>
            public class Entry
            {
                public IMaterialProvider MaterialProvider
                {
                    [MethodImpl(MethodImplOptions.NoInlining)]
                    get; 
                    [MethodImpl(MethodImplOptions.NoInlining)]
                    private set;
                }

                public IrradianceBasedParameter[] Parameters
                {
                    [MethodImpl(MethodImplOptions.NoInlining)]
                    get; 
                    [MethodImpl(MethodImplOptions.NoInlining)]
                    private set;
                }

                [MethodImpl(MethodImplOptions.NoInlining)]
                public Entry(Component component)
                {
                    // The cast throws InvalidCastException if the component does not implement
                    // IMaterialProvider.
                    MaterialProvider = (IMaterialProvider)component;
                    
                    UpdateParameters();
                }
                
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void UpdateParameters()
                {
                    // Only materials with UsesIrradianceManager set count. The array is rebuilt on
                    // each call, so earlier multipliers are discarded.
                    var materials = MaterialProvider.GetMaterials((m) => m.UsesIrradianceManager == true).ToArray();
                                                           
                    // 27 slots per material: 3 bands, 3 exponents, 3 channels. Two such materials
                    // give 54 slots.
                    Parameters = new IrradianceBasedParameter[materials.Length * 3 * 3 * 3];

                    int i = 0;

                    foreach (var material in materials)
                    {
                        for (int band = 0; band < 3; band++)
                        {
                            for (int exponent = 0; exponent < 3; exponent++)
                            {
                                for (int channel = 0; channel < 3; channel++)
                                {
                                    Debug.Assert(i < Parameters.Length);

                                    // band is not passed in. Slots are laid out band, then
                                    // exponent, then channel, with channel changing fastest.
                                    Parameters[i] = new IrradianceBasedParameter(material, (Exponent)exponent, (Irradiance.Channel)channel);

                                    i++;
                                }
                            }
                        }
                    }
                }

                /// <summary>
                /// Walks the same materials again and reads one folded coefficient per slot, in
                /// band, channel, exponent order with exponent changing fastest. Because i runs
                /// across all materials, foldedParameters needs at least 27 values per material.
                /// </summary>
                [MethodImpl(MethodImplOptions.NoInlining)]
                public void SetParametersValue(float[] foldedParameters, Vector3 dir, Color intensity)
                {
                    int i = 0;

                    foreach (var material in MaterialProvider.GetMaterials((m) => m.UsesIrradianceManager == true))
                    {
                        // A material counts as masked when its ChannelMask is anything but opaque
                        // white. A masked material is scaled by white, an unmasked one by its
                        // RandomizedColor.
                        bool isMasked = material.ChannelMask != null && material.ChannelMask != new Color(1, 1, 1, 1);
                        Color maskElseWhite = isMasked ? Color.White : material.RandomizedColor;

                        Color computedIntensity = maskElseWhite * intensity;
                        // Alpha is set to 255 whatever the product gave.
                        computedIntensity.A = 255;

                        // Created fresh per material, so one material's zero results do not carry
                        // into the next.
                        var nonZeroBands = new HashSet<int>();
                        var nonZeroChannels = new HashSet<Irradiance.Channel>();

                        for (int band = 0; band < 3; band++)
                        {
                            for (int channel = 0; channel < 3; channel++)
                            {
                                for (int exponent = 0; exponent < 3; exponent++)
                                {
                                    Debug.Assert(i < Parameters.Length);

                                    // check if this channel is zero enough to be treated as zero
                                    float coefficient = foldedParameters[i];

                                    bool isZero = false;
                                    // Zero tests run only at exponent 2, the last of each
                                    // channel's three slots. Slots at exponents 0 and 1 survive
                                    // only if their band was already marked non-zero.
                                    if (exponent == 2)
                                    {
                                        if(isMasked == false)
                                            isZero = Computation.TestColorZero(coefficient, computedIntensity);
                                        else
                                            isZero = 0 > coefficient || coefficient < 1;
                                        if (isZero == true)
                                        {
                                            // check if the whole band is zero
                                            bool isBandZero = true;
                                            {
                                                // Looks back over exponents 0, 1 and 2 of this
                                                // channel (i - 2, i - 1, i). Any non-zero one marks
                                                // the whole band non-zero. The last check is the
                                                // coefficient just tested.
                                                coefficient = foldedParameters[i - 2];
                                                if (isMasked == false)
                                                    isZero = Computation.TestColorZero(coefficient, computedIntensity);
                                                else
                                                    isZero = 0 > coefficient || coefficient < 1;
                                                if (isZero == false)
                                                {
                                                    // the band is non-zero, do not ignore current parameter
                                                    nonZeroBands.Add(band);
                                                    isBandZero = false;
                                                }

                                                coefficient = foldedParameters[i - 1];
                                                if (isMasked == false)
                                                    isZero = Computation.TestColorZero(coefficient, computedIntensity);
                                                else
                                                    isZero = 0 > coefficient || coefficient < 1;
                                                if (isZero == false)
                                                {
                                                    // the band is non-zero, do not ignore current parameter
                                                    nonZeroBands.Add(band);
                                                    isBandZero = false;
                                                }

                                                coefficient = foldedParameters[i - 0];
                                                if (isMasked == false)
                                                    isZero = Computation.TestColorZero(coefficient, computedIntensity);
                                                else
                                                    isZero = 0 > coefficient || coefficient < 1;
                                                if (isZero == false)
                                                {
                                                    // the band is non-zero, do not ignore current parameter
                                                    nonZeroBands.Add(band);
                                                    isBandZero = false;
                                                }
                                            }

                                            // skip current parameter
                                            i++;
                                            // The exponent-2 slot is skipped whatever the band
                                            // result, so its Multiplier keeps the value it had.
                                            continue;
                                        }
                                        else
                                        {
                                            // check if the whole channel is zero
                                            if (!nonZeroChannels.Contains((Irradiance.Channel)channel))
                                            {
                                                for (int testBand = band + 1; testBand < 3; testBand++)
                                                {
                                                    // mark the all three exponents from the next band as non-zero
                                                    nonZeroBands.Add(testBand);
                                                }
                                            }

                                            // mark the channel as non-zero
                                            nonZeroChannels.Add((Irradiance.Channel)channel);
                                        }
                                    }

                                    // Skipped slots keep whatever Multiplier they held before.
                                    if (!nonZeroBands.Contains(band))
                                    {
                                        // skip - entire band is zero
                                        i++;
                                        continue;
                                    }

                                    // Channel, band, exponent
                                    Vector3 location = new Vector3(channel, band, exponent);

                                    // The score is (dot + 3) / 6. With dominantMultiplier 0.25, a
                                    // slot needs a score of 0.75, that is a dot product of at
                                    // least 1.5. With dominantMultiplier 1, any dot product of -3
                                    // or more passes.
                                    if (
                                        ((Vector3.Dot(location, dir) + 3.0f)/6.0f)
                                        >= (1 - Parent.dominantMultiplier))
                                    {
                                        if(isMasked == false)
                                            Parameters[i].Multiplier = Computation.Apply(Computation.IsolateChannel(computedIntensity, channel), foldedParameters[i]);
                                        else
                                            Parameters[i].Multiplier = foldedParameters[i] / 255.0f;
                                    }
                                    else
                                    {
                                        Parameters[i].Multiplier = 0;
                                    }

                                    i++;
                                }
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// One per component. RemoveIrradianceComponent empties it, and ComponentCount reports
            /// its size.
            /// </summary>
            private List<Entry> Entries = new List<Entry>();
            private const int order = 3;
            private const int channels = 3;

            public bool HasChanged { [MethodImpl(MethodImplOptions.NoInlining)]get; }

            /// <summary>
            /// Null until the Position setter runs. Update passes it to every Entry, which indexes
            /// into it.
            /// </summary>
            private float[] FoldedParameters;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public SamplePoint(GameObject gameObject)
            {
                GameObject = gameObject;
            }
            
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Update()
            {
                // The flag is cleared only after every entry has been written, so an exception
                // partway through leaves it set.
                if (MightUpdateDirty.Dirty == false) return;
                Parent.Manager.Computation.Update();

                foreach (var entry in Entries)
                {
                    // Every Entry gets the same coefficients, the dominant direction, and the grey
                    // of the dominant colour as its intensity.
                    entry.SetParametersValue(FoldedParameters, Parent.Manager.DominantDirection, Parent.Manager.Computation.Gray(Parent.Manager.DominantColor));
                }

                MightUpdateDirty.Clear();
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void UpdateEntryParameters(Component component)
            {
                // Finds the point through the parent's component map rather than using this. First
                // throws if that point has no Entry for the component.
                SamplePoint.Parent.irradianceComponents[component].Entries.First(
                    (e) =>
                    {
                        return e.MaterialProvider == component;
                    }
                ).UpdateParameters();
            }

            public int ComponentCount
            {
                get { return Entries.Count; }
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void RemoveIrradianceComponent(Component component)
            {
                Entries.RemoveAll(e => e.MaterialProvider == component);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            public void AddIrradianceComponent(Component component)
            {
                // Registers this point in the parent's map first, then builds the Entry, whose
                // constructor casts the component and fills its parameters.
                Parent.irradianceComponents[component] = this;

                Entries.Add(new Entry(component));
            }
        }
    }
}
