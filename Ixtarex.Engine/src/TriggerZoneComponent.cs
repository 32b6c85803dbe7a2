/*
 * Trigger base whose candidate objects are named by path. TargetPaths is resolved into the targets
 * list of GameObjects in this component's world, and subclasses test that list in GetTargets.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
    [Scriptable]
    public abstract class TriggerZoneComponent : TriggerComponent, IFastAccess
    {
        private List<String> targetPaths;
        protected List<GameObject> targets;

        /// <summary>
        /// Assigning the paths resolves them immediately.
        /// </summary>
        public List <String> TargetPaths { set{targetPaths=value; refreshTargets();} }

        public override void OnStart()
        {
            base.OnStart();
            // Resolving again at start picks up objects that were not reachable when the paths
            // were set, for example while World was still null.
            refreshTargets();
        }

        protected void refreshTargets()
        {
            // Paths that resolve to nothing are dropped, so targets can be shorter than the path
            // list; the order of paths is kept.
            targets=targetPaths.Select(path=>ObjectFactory(path)).Where(_=>_!=null).ToList();
        }

        /// <summary>
        /// The object at path in this component's world, null when there is none.
        /// </summary>
        GameObject ObjectFactory(String path)
        {
            // Looks through every descendant of the root for an exact Path match, so each path
            // costs a full walk of the world.
            return World == null || World.Root == null ? null : World.Root.AllChildren.FirstOrDefault(o => o.Path == path);
        }

        static Dictionary<FastTokenKey,int> __FastAccessMap=new Dictionary<FastTokenKey,int>();
        const int _SerializableLevel=2;
        void IFastAccess.SetFastValue(int token,int level,object value)
        {
            if((level>_SerializableLevel))
            {
                // The token is recorded with 1. A List<string> value is assigned to TargetPaths;
                // any other value, null included, throws ArgumentException.
                __FastAccessMap[new FastTokenKey(token,level)]=1;
                if(value is System.Collections.Generic.List<System.String>)
                {
                    TargetPaths=(System.Collections.Generic.List<System.String>)value;
                    return;
                }
                throw new System.ArgumentException("unknown prop id, property name:''TargetPaths'', prop token:0x6fc6cc7a , prop type hash:0x"+(value!=null?value.GetType().GetHashCode():0).ToString("x")+" , component type hash:0x"+this.GetType().GetHashCode().ToString("x"));
            }
            {
                // Lower levels go to TriggerComponent's setter.
                base.SetFastValue(token,level,value);return;
            }
        }
    };
}
