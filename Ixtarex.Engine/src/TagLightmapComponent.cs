/*
 * Stores thirteen settings in private fields that are written through set-only properties, with no
 * getters. Each setter compares before it assigns. Writes by token go through the shared
 * FastAccess.SetValue helper, which is passed this class's own token map.
 */
using Ixtarex.Aspects;
using Fast = Ixtarex.Aspects;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ixtarex.Engine
{
    [Component("Graphics/Lightmap/Tag Lightmap", false)]
    [KeepInHeadlessMode(false)]
    [EditorOnly]
    public class TagLightmapComponent : BaseTagLightmapComponent, IFastAccess
    {
        /// <summary>
        /// This class never reads these fields back; they change only through the setters below or
        /// through SetFastValue.
        /// </summary>
        private int lightmapCount;
        private int size;
        private bool inputOnly;
        private float pushOff;
        private int maxAntialiasingSamples;
        private int maxLightSamples;
        private int postProcessingFilterSize;
        private float backFaceTolerance;
        private float aoDistance;
        private int aoQuality;
        private float aoCullingThreshold;
        private int finalGatherQuality;
        private bool finalGatherPostFiltering;
        /// <summary>
        /// Hides the base class's field of the same name, so token lookups made by this type use
        /// this dictionary.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        public int LightmapCount
        {
            // The comparison skips the write when the value is unchanged; every setter here
            // follows the same pattern.
            set { if (lightmapCount != value) lightmapCount = value; }
        }

        public int Size
        {
            set { if (size != value) size = value; }
        }

        public bool InputOnly
        {
            set { if (inputOnly != value) inputOnly = value; }
        }

        public float PushOff
        {
            // For float settings a NaN never equals itself, so assigning NaN always performs the
            // write.
            set { if (pushOff != value) pushOff = value; }
        }

        /// <summary>
        /// This ComponentModel category groups this property and the next three under Direct in a
        /// property grid.
        /// </summary>
        [Category("Direct")]
        public int MaxAntialiasingSamples
        {
            set { if (maxAntialiasingSamples != value) maxAntialiasingSamples = value; }
        }

        [Category("Direct")]
        public int MaxLightSamples
        {
            set { if (maxLightSamples != value) maxLightSamples = value; }
        }

        [Category("Direct")]
        public int PostProcessingFilterSize
        {
            set { if (postProcessingFilterSize != value) postProcessingFilterSize = value; }
        }

        [Category("Direct")]
        public float BackFaceTolerance
        {
            set { if (backFaceTolerance != value) backFaceTolerance = value; }
        }

        [Category("Ambient Occlusion")]
        public float AODistance
        {
            set { if (aoDistance != value) aoDistance = value; }
        }

        [Category("Ambient Occlusion")]
        public int AOQuality
        {
            set { if (aoQuality != value) aoQuality = value; }
        }

        [Category("Ambient Occlusion")]
        public float AOCullingThreshold
        {
            set { if (aoCullingThreshold != value) aoCullingThreshold = value; }
        }

        [Category("Final Gather")]
        public int FinalGatherQuality
        {
            set { if (finalGatherQuality != value) finalGatherQuality = value; }
        }

        [Category("Final Gather")]
        public bool FinalGatherPostFiltering
        {
            set { if (finalGatherPostFiltering != value) finalGatherPostFiltering = value; }
        }

        /// <summary>
        /// This explicit re-implementation means interface calls on this type use this class's
        /// __FastAccessMap rather than the base class's.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            Fast.FastAccess.SetValue(this, token, level, value, __FastAccessMap);
        }
    }
}
