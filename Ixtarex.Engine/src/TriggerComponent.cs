/*
 * Base for components that raise Entered and Exited as objects move into and out of a zone. On
 * each update the subclass's GetTargets lists what is inside now; OnUpdate compares that with
 * enteredTargets from the previous update, fires Entered for newcomers and Exited for objects no
 * longer listed, then keeps the new set. When TriggerOncePerTarget is on, two lists remember which
 * objects have already fired each event, and a handler can set cancelNextCalls on the event args
 * to stop the object from being remembered.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Ixtarex.Engine;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
    // HashSet is System's: Ixtarex.Collections has a HashSet of its own.
    using System.Collections.Generic;

    [Scriptable]
    public abstract class TriggerComponent : Component, IFastAccess
    {
        /// <summary>
        /// These are plain backing delegates for the custom accessors; OnUpdate calls them directly
        /// and checks them for null.
        /// </summary>
        private EventHandler<TriggerZoneEventArgs> enteredEvent, exitedEvent;

        [Scriptable]
        public event EventHandler<TriggerZoneEventArgs> Entered{ add {enteredEvent += value;} remove {enteredEvent -= value;}}
        [Scriptable]
        public event EventHandler<TriggerZoneEventArgs> Exited{ add {exitedEvent += value;} remove {exitedEvent -= value;}}

        public bool TriggerOncePerTarget { set{triggerOncePerTarget = value; } }
        
        /// <summary>
        /// Off by default, so every entry and every exit fires.
        /// </summary>
        bool triggerOncePerTarget=false;
        /// <summary>
        /// Filled only in once-per-target mode: objects whose Entered event has already been raised
        /// and not cancelled.
        /// </summary>
        List<GameObject> targetsAlreadyTriggeredEntered=new List<GameObject>();
        List<GameObject> targetsAlreadyTriggeredExited=new List<GameObject>();

        protected abstract IEnumerable<GameObject> GetTargets();

        public override void OnUpdate()
        {
            // Detect targets entering into the zone
            var oldTargets=new HashSet<GameObject>(enteredTargets);
            // oldTargets is a copy made before clearing, so it still holds the previous set. Each
            // target found again is removed from it, and what is left at the end has left the
            // zone. For example, previous {A}, now {A,B}: Entered fires for B and nothing is left
            // over; on the next update, now {B}: Exited fires for A.
            enteredTargets.Clear();


            foreach(var target in GetTargets())
            {
                bool itemNotFound;
                // A target that was already inside raises no event.
                if(oldTargets.Contains(target))
                {
                    itemNotFound=false;
                    oldTargets.Remove(target);
                } else {
                    itemNotFound=true;
                    if(!triggerOncePerTarget || !targetsAlreadyTriggeredEntered.Contains(target))
                    {
                        if(enteredEvent!=null)
                        {   
                            var ea=new TriggerZoneEventArgs(target);
                            enteredEvent(this, ea);
                            // A handler that sets cancelNextCalls keeps the target out of the
                            // list, so Entered fires again the next time it comes in.
                            if(triggerOncePerTarget && ! ea.cancelNextCalls)
                                targetsAlreadyTriggeredEntered.Add(target);
                            
                        }
                    }
                } 
                
                // A target re-entering after its Exited was recorded is taken off the exited list,
                // so it can exit again. If an Exited handler exists, it is called first, and the
                // removal happens only when the handler did not set cancelNextCalls.
                if(targetsAlreadyTriggeredExited.Contains(target) && itemNotFound)
                {
                  if(triggerOncePerTarget && exitedEvent==null)
                    targetsAlreadyTriggeredExited.Remove(target);
                  
                  if(triggerOncePerTarget && exitedEvent!=null)
                  {   
                      var ea=new TriggerZoneEventArgs(target);
                      exitedEvent(this, ea);
                      if(triggerOncePerTarget && ! ea.cancelNextCalls)
                        targetsAlreadyTriggeredExited.Remove(target);
                  }
                } 
                
                if(itemNotFound && !triggerOncePerTarget)
                    targetsAlreadyTriggeredEntered.Remove(target);


                // Every target returned this update goes into enteredTargets and becomes the
                // previous set for the next update.
                enteredTargets.Add(target);
                
            }

            // With no Exited handler, targets that left are simply forgotten and nothing is
            // recorded for them.
            if(exitedEvent!=null)
            {
                foreach(var target in oldTargets)
                {
                    if(! triggerOncePerTarget)
                    {
                        exitedEvent(this, new TriggerZoneEventArgs(target));
                    }
                    else
                    {
                        // In once mode, Exited fires only for targets not already recorded, and
                        // they are recorded unless the handler cancels.
                        if(!targetsAlreadyTriggeredExited.Contains(target))
                        {
                            var ea=new TriggerZoneEventArgs(target);
                            exitedEvent(this, ea);
                            if(triggerOncePerTarget && ! ea.cancelNextCalls)
                                targetsAlreadyTriggeredExited.Add(target);              
                        }
                    }
                }
            }
                
        }
        
        // Targets that were inside the zone on the last frame (= list of entered objects)
        protected HashSet<GameObject> enteredTargets=new HashSet<GameObject>();
        
        static Dictionary<FastTokenKey,int> __FastAccessMap=new Dictionary<FastTokenKey,int>();
        /// <summary>
        /// The level of this class's own properties: the first below Component.
        /// </summary>
        const int _SerializableLevel=1;
        void IFastAccess.SetFastValue(int token,int level,object value)
        {
            // Levels above 1 are only recorded in the static map; others are passed on to
            // Component's setter.
            if((level>_SerializableLevel))
            {
                __FastAccessMap[new FastTokenKey(token,level)]=0;return;
            }
            {
                base.SetFastValue(token,level,value);
            }
        }
    };
}
