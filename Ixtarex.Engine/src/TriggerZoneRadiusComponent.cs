/*
 * Trigger zone that counts a target as inside when its world position lies within Radius of this
 * object's world position, boundary included. TriggerComponent turns these results into Entered
 * and Exited events on each update.
 */
using System.Collections.Generic;
using System;
using Ixtarex.Engine;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Util;
using Node = Ixtarex.Engine.GameObject;

namespace Ixtarex.Engine
{
    [Component("Scripting/Trigger Zone Radius",false)]
    [Sequences.Scriptable]
    public class TriggerZoneRadiusComponent : TriggerZoneComponent, IFastAccess
    {
        float radius = 0;
        float radiusSQ = 0;

        [Ixtarex.Util.Radius()]
        public float Radius
        {
            set
            {
                radius=value;
                // The square is cached so the test compares squared lengths without a square root.
                // For example, radius 2 gives 4, and a negative radius squares to the same value.
                radiusSQ = radius * radius;
            }
        }


        /// <summary>
        /// A lazy iterator: it runs during OnUpdate's loop, and positions are read fresh for each
        /// target.
        /// </summary>
        protected override IEnumerable<GameObject> GetTargets()
        {
            // Check all defined targets to see if they are inside the zone
            foreach(var t in targets)
            {
                Vector3 w = t.WorldPosition;
                Vector3 worldPosition=gameObject.WorldPosition;
                // With radiusSQ 4, an offset of (1,1,1) has LengthSq 3 and is inside, while
                // (2,1,0) has 5 and is outside. With radius 0, only a target at exactly the same
                // position counts.
                if((w - worldPosition).LengthSq <= radiusSQ)
                    yield return t;                  
            }
        }

        static Dictionary<FastTokenKey,int> __FastAccessMap=new Dictionary<FastTokenKey,int>();
        const int _SerializableLevel=3;
        void IFastAccess.SetFastValue(int token,int level,object value)
        {
            if((level>_SerializableLevel))
            {
                // A float value sets Radius, which also refreshes radiusSQ; any other type throws
                // ArgumentException.
                __FastAccessMap[new FastTokenKey(token,level)]=1;
                if(value is float)
                {
                    Radius=(float)value;
                    return;
                }
                throw new System.ArgumentException("unknown prop id, property name:''Radius'', prop token:0x53cb0dc4 , prop type hash:0x"+(value!=null?value.GetType().GetHashCode():0).ToString("x")+" , component type hash:0x"+this.GetType().GetHashCode().ToString("x"));
            }
            {
                base.SetFastValue(token,level,value);return;
            }
        }
    };
}
