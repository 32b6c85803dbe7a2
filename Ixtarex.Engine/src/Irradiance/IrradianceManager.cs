using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine.Irradiance
{
    public class IrradianceManager
    {
        private const int order = 3;
        private const int channels = 3;
        /// <summary>
        /// 27 = order² × channels = 9 × 3. A single static buffer is refilled by every call.
        /// </summary>
        static private float[] paramArray = new float[27];

        private IrradiancePoint cachedPointi00 = new IrradiancePoint(); // x = 0, z = 0
        private IrradiancePoint cachedPointi10 = new IrradiancePoint(); // x = 1, z = 0
        private IrradiancePoint cachedPointi01 = new IrradiancePoint(); // x = 0, z = 1
        private IrradiancePoint cachedPointi11 = new IrradiancePoint(); // x = 1, z = 1
        private IrradiancePoint cachedPointFinal = new IrradiancePoint();

        private IrradianceModule module;

        public IrradianceManager()
        {
            Computation = new Computation(this);
        }

        /// <summary>
        /// The computation of this manager's samples.
        /// </summary>
        public Computation Computation { get; }

        public void UnloadModule()
        {
            module = null;
        }

        public void LoadModule(string fileName)
        {
            module = IrradianceModule.Load(fileName);
        }

        /// <summary>
        /// How much of each sampled colour is kept against its luminance (1 keeps the colour).
        /// </summary>
        public float ColorSaturation { get; set; } = 1f;

        /// <summary>
        /// The factor that sampled coefficients are scaled by.
        /// </summary>
        public float IntensityScale { get; set; } = 1f;

        static public void SetMaterialParameters(Material material, IrradiancePoint irradiancePoint)
        {
            // With no flat Parameters array, A is flattened so that coefficient i, channel c lands
            // at i × 3 + c. For example, coefficient 4, channel 2 goes to index 14.
            if (irradiancePoint.Parameters == null)
            {
                for (var i = 0; i < order * order; ++i)
                {
                    for (var column = 0; column < channels; ++column)
                    {
                        paramArray[i * 3 + column] = irradiancePoint.A[i, column];
                    }
                }

                material.SetArray("_IrradianceParameters", paramArray);
                return;
            }

            // Here the point's own array is passed in place of the shared buffer.
            material.SetArray("_IrradianceParameters", irradiancePoint.Parameters);
        }

        /// <summary>
        /// The coefficients at a position: those of the module's nearest point, saturated and
        /// scaled by the adjustments. Zeros without a module or points.
        /// </summary>
        public float[] Sample(Vector3 position)
        {
            IrradiancePoint nearest = module?.AllPoints.OrderBy(p => Vector3.DistanceSq(p.Position, position)).FirstOrDefault(p => p.Data != null);
            if (nearest == null)
                return new float[order * order * channels];

            nearest.CopyDataTo(cachedPointFinal);
            cachedPointFinal.InPlaceSaturate(ColorSaturation);
            cachedPointFinal.InPlaceScale(IntensityScale);
            return (float[])cachedPointFinal.Data.Clone();
        }

        /// <summary>
        /// The dominant direction of the module's global point.
        /// </summary>
        public Vector3 DominantDirection
        {
            get { return module?.GlobalPoint?.DominantDirection ?? Vector3.Zero; }
        }

        /// <summary>
        /// The dominant colour of the module's global point.
        /// </summary>
        public Color DominantColor
        {
            get { return module?.GlobalPoint?.DominantColor ?? Color.White; }
        }

        /// <summary>
        /// Needs a loaded module. Before LoadModule, or after UnloadModule, module is null and
        /// reading this throws NullReferenceException.
        /// </summary>
        public IEnumerable<IrradiancePoint> AllPoints { get { return module.AllPoints; } }
    }
}
