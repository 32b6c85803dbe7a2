/*
 * Filters the base class's targets down to those inside an axis-aligned box around the zone
 * object.
 */
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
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

        /// <summary>
        /// The targets whose position, taken from the zone object's, lies in the box (bounds
        /// included).
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<GameObject> GetTargets()
        {
            foreach (var t in targets)
            {
                // This is only a position difference; the object's rotation is not applied. With
                // Zone (-1,-1,-1) to (1,1,1) and the object at (5,0,0), a target at (6,1,0) gives
                // (1,1,0) and passes, while one at (6.5,0,0) fails.
                Vector3 p = t.WorldPosition - GameObject.WorldPosition;
                if (p.X >= _zone.Min.X && p.Y >= _zone.Min.Y && p.Z >= _zone.Min.Z
                    && p.X <= _zone.Max.X && p.Y <= _zone.Max.Y && p.Z <= _zone.Max.Z)
                    yield return t;
            }
        }
    }
}
