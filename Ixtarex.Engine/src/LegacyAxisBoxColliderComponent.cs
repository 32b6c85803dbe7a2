/*
 * A legacy physics collider that holds an axis box and a mesh component. It appears in the
 * component menu as Physics/Legacy/Legacy Axis Box Collider and is kept when running in headless
 * mode.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    [Component("Physics/Legacy/Legacy Axis Box Collider")]
    [KeepInHeadlessMode(true)]
    public class LegacyAxisBoxColliderComponent : LegacyColliderComponent, IFastAccess
    {
        AxisBox3 axisBox;
        MeshComponent meshComponent;
        static Dictionary<FastTokenKey, int> __FastAccessMap;

        public LegacyAxisBoxColliderComponent()
        {
        }

        [Verb("Set as Empty")]
        public void Empty()
        {
        }

        public AxisBox3 AxisBox { set {} }
        public MeshComponent MeshComponent { set {} }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
