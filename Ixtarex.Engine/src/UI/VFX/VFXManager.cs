namespace Ixtarex.Engine.UI.VFX
{
    public class VFXManager
    {
        /// <summary>
        /// Manual needs an explicit ReleaseInstance. The other modes tie release to the animator
        /// reaching clip end or to the effect leaving the stage.
        /// </summary>
        public enum ReleaseMode
        {
            Manual = 0,
            AutoAtClipEnd = 1,
            AutoRemovedFromStage = 2,
        }
        private Ixtarex.Engine.World world;
        /// <summary>
        /// One list of instances per string key.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Ixtarex.Engine.UI.VFX.VFX>> pools;
        /// <summary>
        /// Keyed by GameObject, so an animator event's object can be mapped back to its VFX.
        /// </summary>
        private System.Collections.Generic.Dictionary<Ixtarex.Engine.GameObject, Ixtarex.Engine.UI.VFX.VFX> waitingForClipEnd;
        /// <summary>
        /// How each instance handed out goes back.
        /// </summary>
        private System.Collections.Generic.Dictionary<Ixtarex.Engine.UI.VFX.VFX, ReleaseMode> releaseModes;
        public VFXManager(Ixtarex.Engine.World world)
        {
            this.world = world;
            pools = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<Ixtarex.Engine.UI.VFX.VFX>>();
            waitingForClipEnd = new System.Collections.Generic.Dictionary<Ixtarex.Engine.GameObject, Ixtarex.Engine.UI.VFX.VFX>();
            releaseModes = new System.Collections.Generic.Dictionary<Ixtarex.Engine.UI.VFX.VFX, ReleaseMode>();
        }
        /// <summary>
        /// The quality level effects are shown at.
        /// </summary>
        public int Quality { get; set; }
        /// <summary>
        /// The side of their holder the effects are set on; NONE for none.
        /// </summary>
        public enum SpriteHolderSide
        {
            NONE,
        }
        public SpriteHolderSide BabySide { get; private set; }
        public void SetBabySide(SpriteHolderSide side)
        {
            BabySide = side;
        }
        /// <summary>
        /// An instance of the effect a movie exports under that symbol (as GetInstance).
        /// </summary>
        public Ixtarex.Engine.UI.VFX.VFX CreateVFX(string movie, string symbol)
        {
            return GetInstance(symbol);
        }
        /// <summary>
        /// An instance of the effect: a released one when there is one, else a new one. It plays
        /// from its start when it joins a stage.
        /// </summary>
        public Ixtarex.Engine.UI.VFX.VFX GetInstance(string filename, ReleaseMode releaseMode = ReleaseMode.Manual)
        {
            System.Collections.Generic.List<Ixtarex.Engine.UI.VFX.VFX> pool;
            Ixtarex.Engine.UI.VFX.VFX vfx;
            if (pools.TryGetValue(filename, out pool) && pool.Count > 0)
            {
                vfx = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
            }
            else
            {
                vfx = new Ixtarex.Engine.UI.VFX.VFX(filename, world.Root);
            }
            vfx.EffectObject.Enabled = true;
            releaseModes[vfx] = releaseMode;
            vfx.AddedToStage += Vfx_AddedToStage;
            vfx.RemovedFromStage += Vfx_RemovedFromStage;
            if (releaseMode == ReleaseMode.AutoAtClipEnd && vfx.AnimatorComponent != null)
            {
                waitingForClipEnd[vfx.EffectObject] = vfx;
                vfx.AnimatorComponent.EventHandlers += AnimatorComponent_EventHandlers;
            }
            return vfx;
        }
        /// <summary>
        /// An instance of the effect (as GetInstance); reuse tells whether it is one released before.
        /// </summary>
        public Ixtarex.Engine.UI.VFX.VFX GetVFX(string filename, out bool reuse)
        {
            System.Collections.Generic.List<Ixtarex.Engine.UI.VFX.VFX> pool;
            reuse = pools.TryGetValue(filename, out pool) && pool.Count > 0;
            Ixtarex.Engine.UI.VFX.VFX vfx = GetInstance(filename);
            vfx.Released = false;
            return vfx;
        }
        /// <summary>
        /// An instance of the effect (as GetInstance) added to the parent when there is one;
        /// with autoRelease it comes back to the manager once it leaves the stage.
        /// </summary>
        public Ixtarex.Engine.UI.VFX.VFX AddVFX(string filename, Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer parent, VFXRenderMode renderMode, bool autoRelease = true)
        {
            Ixtarex.Engine.UI.VFX.VFX vfx = GetInstance(filename, autoRelease ? ReleaseMode.AutoRemovedFromStage : ReleaseMode.Manual);
            if (parent != null)
            {
                parent.AddChild(vfx);
            }
            return vfx;
        }
        /// <summary>
        /// The manager of the active world that the static calls hand effects out from.
        /// </summary>
        private static VFXManager shared;

        /// <summary>
        /// An instance of the effect from the active world's manager, placed, scaled (in percent)
        /// and turned as given, playing from its start.
        /// </summary>
        public static System.Threading.Tasks.Task<Ixtarex.Engine.UI.VFX.VFX> PlayAsync(string filename, float scale, float posX, float posY, float rotationX, float rotationY)
        {
            Ixtarex.Engine.World world = Ixtarex.Engine.GameApplication.Instance.World;
            if (shared == null || shared.world != world)
            {
                shared = new VFXManager(world);
            }
            System.Threading.Tasks.Task<Ixtarex.Engine.UI.VFX.VFX> task = shared.PlayAsync(filename, scale, posX, posY);
            task.Result.SetRotation(rotationX, rotationY);
            return task;
        }

        /// <summary>
        /// Takes back an effect that the static PlayAsync handed out.
        /// </summary>
        public static void Release(Ixtarex.Engine.UI.VFX.VFX vfx)
        {
            shared?.ReleaseInstance(vfx);
        }

        /// <summary>
        /// An instance of the effect in the parent, at the position, scaled (in percent) and turned
        /// as given, playing from its start; the caller removes and disposes it.
        /// </summary>
        public Ixtarex.Engine.UI.VFX.VFX CreateVFX(string filename, Ixtarex.Engine.UI.Flash.Geom.Point position, Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer parent, float scale, float rotationX, float rotationY)
        {
            Ixtarex.Engine.UI.VFX.VFX vfx = AddVFX(filename, parent, VFXRenderMode.WorldSpace, false);
            vfx.X = position.X;
            vfx.Y = position.Y;
            vfx.UniformScale = scale / 100f;
            vfx.SetRotation(rotationX, rotationY);
            vfx.Start();
            return vfx;
        }

        /// <summary>
        /// An instance of the effect, placed and scaled (in percent) as given, playing from its start.
        /// </summary>
        public System.Threading.Tasks.Task<Ixtarex.Engine.UI.VFX.VFX> PlayAsync(string filename, float scale, float posX, float posY)
        {
            Ixtarex.Engine.UI.VFX.VFX vfx = GetInstance(filename);
            vfx.X = posX;
            vfx.Y = posY;
            vfx.UniformScale = scale / 100f;
            vfx.Start();
            return System.Threading.Tasks.Task.FromResult(vfx);
        }

        /// <summary>
        /// Destroys the effects' objects, handed out or not.
        /// </summary>
        public void Destroy()
        {
            foreach (System.Collections.Generic.List<Ixtarex.Engine.UI.VFX.VFX> pool in pools.Values)
            {
                foreach (Ixtarex.Engine.UI.VFX.VFX vfx in pool)
                {
                    vfx.EffectObject.Destroy();
                }
            }
            foreach (Ixtarex.Engine.UI.VFX.VFX vfx in new System.Collections.Generic.List<Ixtarex.Engine.UI.VFX.VFX>(releaseModes.Keys))
            {
                vfx.EffectObject.Destroy();
            }
            pools.Clear();
            releaseModes.Clear();
            waitingForClipEnd.Clear();
        }
        private void Vfx_AddedToStage(object sender, System.EventArgs e)
        {
            ((Ixtarex.Engine.UI.VFX.VFX)sender).Time = 0f;
        }
        private void Vfx_RemovedFromStage(object sender, System.EventArgs e)
        {
            Ixtarex.Engine.UI.VFX.VFX vfx = (Ixtarex.Engine.UI.VFX.VFX)sender;
            ReleaseMode releaseMode;
            if (releaseModes.TryGetValue(vfx, out releaseMode) && releaseMode == ReleaseMode.AutoRemovedFromStage)
            {
                ReleaseInstance(vfx);
            }
        }
        private void AnimatorComponent_EventHandlers(object sender, AnimatorEventArgs e)
        {
            Ixtarex.Engine.UI.VFX.VFX vfx;
            if (e.Name == AnimatorEventArgs.ClipEnd && waitingForClipEnd.TryGetValue(((Component)sender).GameObject, out vfx))
            {
                ReleaseInstance(vfx);
            }
        }
        /// <summary>
        /// The instance leaves its display and waits, hidden, to be handed out again.
        /// </summary>
        public void ReleaseInstance(Ixtarex.Engine.UI.VFX.VFX vfx)
        {
            if (!releaseModes.Remove(vfx))
            {
                return;
            }
            vfx.AddedToStage -= Vfx_AddedToStage;
            vfx.RemovedFromStage -= Vfx_RemovedFromStage;
            if (waitingForClipEnd.Remove(vfx.EffectObject))
            {
                vfx.AnimatorComponent.EventHandlers -= AnimatorComponent_EventHandlers;
            }
            vfx.Parent?.RemoveChild(vfx);
            vfx.EffectObject.Enabled = false;
            System.Collections.Generic.List<Ixtarex.Engine.UI.VFX.VFX> pool;
            if (!pools.TryGetValue(vfx.Filename, out pool))
            {
                pool = new System.Collections.Generic.List<Ixtarex.Engine.UI.VFX.VFX>();
                pools.Add(vfx.Filename, pool);
            }
            pool.Add(vfx);
        }
    }
}
