using System.Collections.Generic;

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

        public void UnloadModule()
        {
            module = null;
        }

        public void LoadModule(string fileName)
        {
            module = IrradianceModule.Load(fileName);
        }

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
        /// Needs a loaded module. Before LoadModule, or after UnloadModule, module is null and
        /// reading this throws NullReferenceException.
        /// </summary>
        public IEnumerable<IrradiancePoint> AllPoints { get { return module.AllPoints; } }
    }
}
