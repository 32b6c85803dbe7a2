/*
 * ApplyPerformanceOption here ignores every setting; the profile components call it with each
 * option.
 */
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
    public class PerformanceOptionApplierComponent : Component
    {
        public virtual void ApplyPerformanceOption(string setting, object value)
        {
        }
    }
}
