using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Adds a box-shaped zone to TriggerZoneComponent and exposes it to scripting.
    /// </summary>
    [Component(ComponentPath = "Scripting/Trigger Zone Box")]
    [Scriptable]
    public class TriggerZoneBoxComponent : TriggerZoneComponent
    {
        public AxisBox3 Zone
        {
            set
            {
                _zone = value;
            }
        }

        private AxisBox3 _zone;
    }
}
