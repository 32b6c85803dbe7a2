/*
 * Keeps effect instances of a single file as the children of this world display. Instances are
 * built under RootObject once the pool is on a stage, and GetInstance hands out a free one or a
 * new one. Instances come back through ReleaseInstance, either called directly or at the end of
 * their clip; clip ends are collected during the frame and applied after Advance. Leaving the
 * stage releases every shown instance and destroys all free ones.
 */
namespace Ixtarex.Engine.UI.VFX
{
    public class VFXPool : Ixtarex.Engine.UI.Flash.Media.WorldDisplay, Ixtarex.Aspects.IFastAccess
    {
        private string filename;
        private bool autoReleaseAtClipEnd;
        private int instancesToPrePool;
        /// <summary>
        /// Keyed by the effect's game object, because the animator event gives its component as
        /// sender and the lookup goes through that component's GameObject.
        /// </summary>
        private System.Collections.Generic.Dictionary<Ixtarex.Engine.GameObject, Ixtarex.Engine.UI.VFX.VFX> waitingForClipEnd;
        /// <summary>
        /// Instances whose clip ended; as a set, an instance that ends more than once in a frame is
        /// released once.
        /// </summary>
        private System.Collections.Generic.HashSet<Ixtarex.Engine.UI.VFX.VFX> releaseSet;
        /// <summary>
        /// The instances not shown, ready to be handed out.
        /// </summary>
        private System.Collections.Generic.Stack<Ixtarex.Engine.UI.VFX.VFX> freeInstances;
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// By default one instance is ready once the pool joins a stage, and instances go back by
        /// themselves at clip end.
        /// </summary>
        public VFXPool(string filename, int instancesToPrePool = 1, bool autoReleaseAtClipEnd = true)
        {
            this.filename = filename;
            this.instancesToPrePool = instancesToPrePool;
            this.autoReleaseAtClipEnd = autoReleaseAtClipEnd;
            waitingForClipEnd = new System.Collections.Generic.Dictionary<Ixtarex.Engine.GameObject, Ixtarex.Engine.UI.VFX.VFX>();
            releaseSet = new System.Collections.Generic.HashSet<Ixtarex.Engine.UI.VFX.VFX>();
            freeInstances = new System.Collections.Generic.Stack<Ixtarex.Engine.UI.VFX.VFX>();
            AddedToStage += AddedToStageHandler;
            RemovedFromStage += RemovedFromStageHandler;
        }
        /// <summary>
        /// The pool's world root exists once it is on a stage: the instances are made under it.
        /// </summary>
        private void AddedToStageHandler(object sender, System.EventArgs e)
        {
            // Tops the free stack up to the requested count. A pool that is cleared and then put
            // back on a stage refills it here.
            while (freeInstances.Count < instancesToPrePool)
            {
                freeInstances.Push(CreateInstance());
            }
        }
        private void RemovedFromStageHandler(object sender, System.EventArgs e)
        {
            // Leaving the stage destroys the pool's effect objects, so none stay in the world.
            Clear();
        }
        private Ixtarex.Engine.UI.VFX.VFX CreateInstance()
        {
            Ixtarex.Engine.UI.VFX.VFX vfx = new Ixtarex.Engine.UI.VFX.VFX(filename, RootObject);
            // A free instance waits disabled so it does not play until handed out.
            vfx.EffectObject.Enabled = false;
            return vfx;
        }
        /// <summary>
        /// An instance shown in the pool, playing from its start: a free one, else a new one.
        /// </summary>
        public Ixtarex.Engine.UI.VFX.VFX GetInstance()
        {
            // Last freed is first reused.
            Ixtarex.Engine.UI.VFX.VFX vfx = freeInstances.Count > 0 ? freeInstances.Pop() : CreateInstance();
            vfx.EffectObject.Enabled = true;
            // Rewinds the animation so a reused instance plays from its start.
            vfx.Time = 0f;
            // An instance with no animator, or with auto release off, stays out until
            // ReleaseInstance is called for it.
            if (autoReleaseAtClipEnd && vfx.AnimatorComponent != null)
            {
                waitingForClipEnd[vfx.EffectObject] = vfx;
                vfx.AnimatorComponent.EventHandlers += AnimatorEventHandler;
            }
            AddChild(vfx);
            return vfx;
        }
        /// <summary>
        /// Destroys every instance's object.
        /// </summary>
        public void Clear()
        {
            foreach (Ixtarex.Engine.UI.Flash.Display.DisplayObject child in Children)
            {
                Ixtarex.Engine.UI.VFX.VFX vfx = child as Ixtarex.Engine.UI.VFX.VFX;
                if (vfx != null)
                {
                    ReleaseInstance(vfx);
                }
            }
            // The stack now holds both the older free instances and the ones just released, and
            // every one is destroyed; the pool keeps no instance afterwards.
            while (freeInstances.Count > 0)
            {
                freeInstances.Pop().EffectObject.Destroy();
            }
        }
        /// <summary>
        /// The instances whose clip ended during the frame go back once the pool has advanced.
        /// </summary>
        public override void Advance(ref System.TimeSpan dt)
        {
            // The frame advances first; the collected releases are then applied, so children are
            // removed only after it.
            base.Advance(ref dt);
            foreach (Ixtarex.Engine.UI.VFX.VFX vfx in releaseSet)
            {
                ReleaseInstance(vfx);
            }
            releaseSet.Clear();
        }
        private void AnimatorEventHandler(object sender, AnimatorEventArgs e)
        {
            Ixtarex.Engine.UI.VFX.VFX vfx;
            // Only ClipEnd counts, and only for instances this pool registered.
            if (e.Name == AnimatorEventArgs.ClipEnd && waitingForClipEnd.TryGetValue(((Component)sender).GameObject, out vfx))
            {
                releaseSet.Add(vfx);
            }
        }
        public void ReleaseInstance(Ixtarex.Engine.UI.VFX.VFX vfx)
        {
            // A release of something that is not a current child, such as a second release, does
            // nothing; this keeps duplicates out of the free stack.
            if (!Contains(vfx))
            {
                return;
            }
            // The handler is detached only where GetInstance attached it.
            if (waitingForClipEnd.Remove(vfx.EffectObject))
            {
                vfx.AnimatorComponent.EventHandlers -= AnimatorEventHandler;
            }
            RemoveChild(vfx);
            // Disabled, so it stops playing while it waits in the stack.
            vfx.EffectObject.Enabled = false;
            freeInstances.Push(vfx);
        }
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
