/*
 * Post effect that uses the material file IronSightDOF and feeds it two values, Intensity (1 by
 * default) and MaxDistance (20 by default).
 */
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Graphics/Post Process/IronSightDOF")]
    public class IronSightDOFPostProcess : PostProcessComponent
    {
        private float intensity = 1;
        private float maxDistance = 20;

        public IronSightDOFPostProcess()
            : base("IronSightDOF")
        {
        }

        /// <summary>
        /// Called by the base class before every draw and on the material's data change, so the
        /// fields also reach a freshly loaded material.
        /// </summary>
        protected override void UpdateMaterialParameters(Material material)
        {
            material.SetParameter("Intensity", intensity);
            material.SetParameter("MaxDistance", maxDistance);
        }

        public float Intensity
        {
            get { return intensity; }
            set
            {
                intensity = value;
                // The value is pushed at once when a material is loaded; otherwise it waits for
                // the next parameter update.
                if (material != null)
                    material.SetParameter("Intensity", intensity);
            }
        }

        public float MaxDistance
        {
            get { return maxDistance; }
            set
            {
                maxDistance = value;
                if (material != null)
                    material.SetParameter("MaxDistance", maxDistance);
            }
        }
    }
}
