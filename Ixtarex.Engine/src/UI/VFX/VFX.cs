namespace Ixtarex.Engine.UI.VFX
{
    /// <summary>
    /// Effect instance handed out and taken back through ReleaseInstance on VFXManager and VFXPool.
    /// It shows the game object of its effect file (a template of the data paths), whose animator
    /// plays the effect; an effect file that isn't there is a blank object.
    /// </summary>
    public class VFX : Ixtarex.Engine.UI.Flash.Media.WorldObject, Ixtarex.Aspects.IFastAccess
    {
        private string filename;
        /// <summary>
        /// Static, so one fast-access token map is shared by every VFX instance.
        /// </summary>
        private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The effect's object, under the given parent of the world.
        /// </summary>
        internal VFX(string filename, Ixtarex.Engine.GameObject parent)
        {
            Filename = filename;
            string file = Ixtarex.Engine.GameApplication.FindDataFile(filename);
            if (file != null)
            {
                using (System.IO.Stream stream = System.IO.File.OpenRead(file))
                {
                    EffectObject = parent.World.Instantiate(Ixtarex.Engine.World.ReadTemplate(stream, filename), parent);
                }
            }
            else
            {
                EffectObject = new Ixtarex.Engine.GameObject(filename);
                EffectObject.Parent = parent;
            }
            GameObject = EffectObject;
            AnimatorComponent = (Ixtarex.Engine.EmbeddedAnimatorComponent)EffectObject.FindComponent(c => c is Ixtarex.Engine.EmbeddedAnimatorComponent);
            if (AnimatorComponent != null)
            {
                AnimatorComponent.EventHandlers += (sender, e) =>
                {
                    if (e.Name == Ixtarex.Engine.AnimatorEventArgs.ClipEnd && DisableOnComplete)
                    {
                        EffectObject.Enabled = false;
                    }
                    if (e.Name == Ixtarex.Engine.AnimatorEventArgs.ClipEnd && popupFinished != null)
                    {
                        popupFinished(this, System.EventArgs.Empty);
                    }
                };
            }
        }

        /// <summary>
        /// Raised when the effect's animation has played to its end (a pop-up effect is then done).
        /// </summary>
        public event System.EventHandler popupFinished;

        /// <summary>
        /// Destroys the effect's object, once.
        /// </summary>
        public void SafeDispose()
        {
            if (!EffectObject.Destroyed)
            {
                EffectObject.Destroy();
            }
        }

        public bool Loop
        {
            set
            {
                if (AnimatorComponent != null)
                {
                    AnimatorComponent.Loop = value;
                }
            }
        }
        /// <summary>
        /// Where the effect's animation is.
        /// </summary>
        public float Time
        {
            set
            {
                if (AnimatorComponent != null)
                {
                    AnimatorComponent.Time = value;
                }
            }
        }
        public Ixtarex.Engine.EmbeddedAnimatorComponent AnimatorComponent
        { get; }
        public string Filename
        { get { return filename; } protected set { filename = value; } }

        internal Ixtarex.Engine.GameObject EffectObject
        { get; }

        /// <summary>
        /// The container the effect shows in, once Init named it.
        /// </summary>
        private Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer holder;

        /// <summary>
        /// The container the effect shows in, once Init named it.
        /// </summary>
        public Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer ParentHolder
        { get { return holder; } }

        /// <summary>
        /// Whether the effect's object turns off once its animation has played to its end.
        /// </summary>
        public bool DisableOnComplete
        { get; set; }

        /// <summary>
        /// Whether the effect has been given back to its manager by the one it was handed to.
        /// </summary>
        public bool Released
        { get; set; }

        /// <summary>
        /// The quality level the effect is shown at.
        /// </summary>
        public int Quality
        { get; private set; }

        /// <summary>
        /// Names the container the effect is to show in.
        /// </summary>
        public void Init(Ixtarex.Engine.UI.Flash.Display.DisplayObjectContainer holder)
        {
            this.holder = holder;
        }

        /// <summary>
        /// Puts the effect in the container Init named.
        /// </summary>
        public void AddToParent()
        {
            holder.AddChild(this);
        }

        public void SetQuality(int quality)
        {
            Quality = quality;
        }

        /// <summary>
        /// Turns the effect's object by these angles, in degrees, about X, then Y, then Z.
        /// </summary>
        public void SetRotation(float x, float y, float z = 0f)
        {
            EffectObject.LocalRotation = Ixtarex.Engine.Quaternion.FromAngleAxis(Ixtarex.Engine.Angle.FromDegrees(x), Ixtarex.Engine.Vector3.Right)
                * Ixtarex.Engine.Quaternion.FromAngleAxis(Ixtarex.Engine.Angle.FromDegrees(y), Ixtarex.Engine.Vector3.Up)
                * Ixtarex.Engine.Quaternion.FromAngleAxis(Ixtarex.Engine.Angle.FromDegrees(z), Ixtarex.Engine.Vector3.Front);
        }

        public void Show()
        {
            Visible = true;
        }

        public void Hide()
        {
            Visible = false;
        }

        /// <summary>
        /// Whether the effect plays: started and not stopped since.
        /// </summary>
        private bool started;

        public bool IsStarted()
        {
            return started;
        }

        /// <summary>
        /// Plays the effect from its start.
        /// </summary>
        public void Start()
        {
            EffectObject.Enabled = true;
            Time = 0f;
            started = true;
        }

        /// <summary>
        /// Halts the effect where it is.
        /// </summary>
        public void Stop()
        {
            EffectObject.Enabled = false;
            started = false;
        }

        /// <summary>
        /// Takes the effect out of its container.
        /// </summary>
        public void Clear()
        {
            Parent?.RemoveChild(this);
            holder = null;
        }

        /// <summary>
        /// Ends when the effect has played out: its animation stopped (at once for an effect with
        /// none) or the effect halted.
        /// </summary>
        public System.Threading.Tasks.Task TraceUntilFinish()
        {
            var finished = new System.Threading.Tasks.TaskCompletionSource<bool>();
            Ixtarex.Engine.UI.Animation.Ticker.TickEventHandler check = null;
            check = (sender, e) =>
            {
                if (AnimatorComponent == null || AnimatorComponent.IsStopped || !EffectObject.Enabled)
                {
                    Ixtarex.Engine.UI.Animation.Ticker.Instance.Tick -= check;
                    finished.TrySetResult(true);
                }
            };
            check(this, System.EventArgs.Empty);
            if (!finished.Task.IsCompleted)
                Ixtarex.Engine.UI.Animation.Ticker.Instance.Tick += check;
            return finished.Task;
        }

        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
