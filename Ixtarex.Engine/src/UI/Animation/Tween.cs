namespace Ixtarex.Engine.UI.Animation
{
    /// <summary>
    /// Animates fields or properties of target over duration on Ticker ticks, from start values to
    /// end values.
    /// </summary>
    public class Tween
    {
        public delegate void CompleteDelegate(object sender);
        public delegate void DelayedDelegate(object param = null);
        /// <summary>
        /// Uses the (t, b, c, d) form: elapsed time, start value, change, duration. A linear curve
        /// at t=0.5, b=10, c=20, d=1 gives 20.
        /// </summary>
        public delegate double EaseDelegate(double t, double b, double c, double d);

        /// <summary>
        /// A tween that a list of running tweens updates once a tick until it is complete.
        /// </summary>
        public interface ITween
        {
            bool IsComplete { get; set; }
            int Repeat { set; }
            /// <summary>
            /// How far the tween has come: 0 at its start, 1 at its end (eased where it eases).
            /// </summary>
            float Value { get; }
            void Update();
        }

        private Ixtarex.Engine.UI.Animation.Ticker ticker;
        private object target;
        private float duration;
        private Ixtarex.Engine.UI.Animation.TweenProperties properties;
        /// <summary>
        /// targetPropertyInfos, interpolatorDelegates, from and to are parallel arrays with one
        /// slot per animated member.
        /// </summary>
        private Ixtarex.Util.FieldOrPropertyInfo[] targetPropertyInfos;
        private object parameters;
        private Ixtarex.Engine.UI.Animation.Tween.InterpolatorDelegate[] interpolatorDelegates;
        private Ixtarex.Engine.UI.Animation.Tween.EaseDelegate ease;
        private CompleteDelegate complete;
        private float startTime;
        private float endTime;
        /// <summary>
        /// Seconds of ticks since the tween was made.
        /// </summary>
        private float time;
        private bool isRunning;
        /// <summary>
        /// Set by ReversePlay: the members run from the end values back to the start values.
        /// </summary>
        private bool reversed;
        private object[] from;
        private object[] to;
        private Ixtarex.Engine.UI.Animation.TweenCancellationToken cancellationToken;
        /// <summary>
        /// How fast the tween runs: 1 at its own pace, 2 twice as fast.
        /// </summary>
        public float TimeScale { get; set; } = 1f;
        public event CompleteDelegate Complete
        {
            add { this.complete += value; }
            remove { this.complete -= value; }
        }
        /// <summary>
        /// Starts at once: the members named by the properties' vars go from the values they have
        /// when the delay is over to the values of vars.
        /// </summary>
        public Tween(object target, float duration, Ixtarex.Engine.UI.Animation.TweenProperties properties, object param = null, Ixtarex.Engine.UI.Animation.TweenCancellationToken cancellationToken = null)
        {
            this.target = target;
            this.duration = duration;
            this.properties = properties;
            this.parameters = param;
            this.ease = properties.Ease ?? Ixtarex.Engine.UI.Animation.Easing.Linear.EaseNone;
            this.startTime = properties.Delay;
            this.endTime = this.startTime + duration;
            this.cancellationToken = cancellationToken;
            if (cancellationToken != null)
            {
                cancellationToken.CancellationEvent += this.CancellationToken_CancellationEvent;
            }
            if (properties.ImmediateRender)
            {
                this.SetFromTo();
                this.InterpolateValues(0);
            }
            this.ticker = Ixtarex.Engine.UI.Animation.Ticker.Instance;
            this.ticker.Tick += this.OnTick;
        }
        /// <summary>
        /// A tween of the target that waits: calcEquationTo names the member it moves and where to,
        /// Play or syncPlay starts it.
        /// </summary>
        public Tween(float duration, object target)
            : this(target, duration, new Ixtarex.Engine.UI.Animation.TweenProperties(null))
        {
            this.Kill();
        }
        /// <summary>
        /// A tween of the target that waits for Resume: the members named by vars go to their
        /// values along the easing of that name ("ElasticOut"; none is linear), then complete runs.
        /// </summary>
        public Tween(object target, object vars, string ease, System.Action complete)
            : this(target, 0, new Ixtarex.Engine.UI.Animation.TweenProperties(vars, 0, ease == null ? null : EaseOf(ease)))
        {
            this.Kill();
            this.Complete += sender => complete();
        }
        /// <summary>
        /// Starts at once, as To: the target's members named by vars go to their values over the
        /// duration (seconds), then complete runs.
        /// </summary>
        public Tween(object target, float duration, object vars, System.Action complete)
            : this(target, duration, new Ixtarex.Engine.UI.Animation.TweenProperties(vars))
        {
            this.Complete += sender => complete();
        }
        /// <summary>
        /// A tween that starts at once: the target's members named by vars go to their values over
        /// the duration (seconds), then complete runs.
        /// </summary>
        public static Tween To(object target, float duration, object vars, System.Action complete)
        {
            Tween tween = new Tween(target, duration, new Ixtarex.Engine.UI.Animation.TweenProperties(vars));
            tween.Complete += sender => complete?.Invoke();
            return tween;
        }

        /// <summary>
        /// A tween that starts at once: the target's alpha goes from one value to another over the
        /// duration along the easing, then complete runs with the tween and the param.
        /// </summary>
        public static Tween Play(Ixtarex.Engine.UI.Flash.Display.DisplayObject target, float from, float to, System.TimeSpan duration, EaseDelegate ease, System.Action<Tween, object> complete, object param)
        {
            target.Alpha = from;
            Tween tween = new Tween(target, (float)duration.TotalSeconds, new Ixtarex.Engine.UI.Animation.TweenProperties(new { Alpha = to }, 0, ease), param);
            tween.Complete += sender => complete?.Invoke(tween, param);
            return tween;
        }

        /// <summary>
        /// The tween ends (without completing) when that token is cancelled (its owner dies).
        /// </summary>
        public Ixtarex.Engine.UI.Animation.TweenCancellationToken CancelOnDeath
        {
            set
            {
                if (this.cancellationToken != null)
                    this.cancellationToken.CancellationEvent -= this.CancellationToken_CancellationEvent;
                this.cancellationToken = value;
                if (value != null)
                    value.CancellationEvent += this.CancellationToken_CancellationEvent;
            }
        }

        private static EaseDelegate EaseOf(string name)
        {
            int at = name.IndexOf("In") >= 0 ? name.IndexOf("In") : name.IndexOf("Out");
            System.Type easing = typeof(Tween).Assembly.GetType("Ixtarex.Engine.UI.Animation.Easing." + name.Substring(0, at));
            return (EaseDelegate)System.Delegate.CreateDelegate(typeof(EaseDelegate), easing.GetMethod("Ease" + name.Substring(at)));
        }
        /// <summary>
        /// Kept (CanBeReused): a Stop after its end puts it back at its start for the next Resume.
        /// </summary>
        private bool reusable;
        /// <summary>
        /// Pauses the tween where it stands; a kept tween that has reached its end goes back to its start.
        /// </summary>
        public void Stop()
        {
            this.Kill();
            if (this.reusable && this.time >= this.endTime)
            {
                this.time = 0;
            }
        }
        /// <summary>
        /// Goes on from where the tween stands, unless it has reached its end.
        /// </summary>
        public void Resume()
        {
            if (this.ticker == null && this.time <= this.endTime)
            {
                this.ticker = Ixtarex.Engine.UI.Animation.Ticker.Instance;
                this.ticker.Tick += this.OnTick;
            }
        }
        public void CanBeReused()
        {
            this.reusable = true;
        }
        /// <summary>
        /// Done at its end: a Stop no longer takes it back to its start.
        /// </summary>
        public void CanNotBeReused()
        {
            this.reusable = false;
        }
        /// <summary>
        /// The target's member "x" or "y" (a display object's X or Y) goes to that coordinate of
        /// the destination, along the ease.
        /// </summary>
        public void calcEquationTo(string member, Ixtarex.Engine.UI.Flash.Geom.Point destination, EaseDelegate ease)
        {
            this.properties.Vars = member == "y" ? (object)new { Y = destination.Y } : new { X = destination.X };
            this.ease = ease;
        }
        /// <summary>
        /// Plays the tweens together; the callback runs once the last of them is complete.
        /// </summary>
        public static void syncPlay(CompleteDelegate complete, params Tween[] tweens)
        {
            int running = tweens.Length;
            foreach (Tween tween in tweens)
            {
                tween.Complete += sender => { if (--running == 0) complete?.Invoke(sender); };
                tween.Play();
            }
        }
        private void CancellationToken_CancellationEvent(object sender, System.EventArgs e)
        {
            this.Kill();
        }
        /// <summary>
        /// Stops the tween where it is; with complete, its members take their end values and
        /// Complete is raised.
        /// </summary>
        public void Kill(bool complete = false)
        {
            if (this.ticker == null)
            {
                return;
            }
            this.ticker.Tick -= this.OnTick;
            this.ticker = null;
            if (this.cancellationToken != null)
            {
                this.cancellationToken.CancellationEvent -= this.CancellationToken_CancellationEvent;
            }
            if (complete)
            {
                if (this.targetPropertyInfos == null)
                {
                    this.SetFromTo();
                }
                this.InterpolateValues(1);
                this.complete?.Invoke(this);
            }
            this.isRunning = false;
        }
        /// <summary>
        /// Stops the tween and sets it back to its start.
        /// </summary>
        public void Reset()
        {
            this.Kill();
            this.time = 0;
        }
        /// <summary>
        /// Runs the tween again: its members go from the values they have now to the given ones.
        /// </summary>
        public void Play()
        {
            this.Restart(false);
        }
        /// <summary>
        /// Runs the tween backwards: its members go back to the values it last started from.
        /// </summary>
        public void ReversePlay()
        {
            if (this.targetPropertyInfos != null)
            {
                this.Restart(true);
            }
        }
        /// <summary>
        /// Stops the tween and puts back the values it last started from.
        /// </summary>
        public void RestoreAnimation()
        {
            this.Kill();
            if (this.targetPropertyInfos != null)
            {
                this.reversed = false;
                this.InterpolateValues(0);
            }
        }
        private void Restart(bool reverse)
        {
            this.Kill();
            this.reversed = reverse;
            this.time = 0;
            this.ticker = Ixtarex.Engine.UI.Animation.Ticker.Instance;
            this.ticker.Tick += this.OnTick;
        }
        private void SetFromTo()
        {
            object vars = this.properties.Vars;
            System.Collections.Generic.List<Ixtarex.Util.FieldOrPropertyInfo> infos = new System.Collections.Generic.List<Ixtarex.Util.FieldOrPropertyInfo>();
            System.Collections.Generic.List<InterpolatorDelegate> interpolators = new System.Collections.Generic.List<InterpolatorDelegate>();
            System.Collections.Generic.List<object> fromValues = new System.Collections.Generic.List<object>();
            System.Collections.Generic.List<object> toValues = new System.Collections.Generic.List<object>();
            if (vars != null && this.target != null)
            {
                System.Type targetType = this.target.GetType();
                foreach (Ixtarex.Util.FieldOrPropertyInfo var in Ixtarex.Util.MoreReflection.GetFieldsOrProperties(vars.GetType(), System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance))
                {
                    Ixtarex.Util.FieldOrPropertyInfo targetInfo = FindMember(targetType, var.Name);
                    if (targetInfo == null)
                    {
                        Log.Error("Tween: " + targetType.Name + " has no member " + var.Name);
                        continue;
                    }
                    System.Type type = targetInfo.FieldOrPropertyType;
                    InterpolatorDelegate interpolator;
                    if (type == typeof(int))
                        interpolator = this.IntegerInterpolator;
                    else if (type == typeof(float))
                        interpolator = this.FloatInterpolator;
                    else if (type == typeof(double))
                        interpolator = this.DoubleInterpolator;
                    else
                    {
                        Log.Error("Tween: " + var.Name + " is of a type that can't be tweened: " + type.Name);
                        continue;
                    }
                    infos.Add(targetInfo);
                    interpolators.Add(interpolator);
                    fromValues.Add(System.Convert.ToDouble(targetInfo.GetValue(this.target)));
                    toValues.Add(System.Convert.ToDouble(var.GetValue(vars)));
                }
            }
            this.targetPropertyInfos = infos.ToArray();
            this.interpolatorDelegates = interpolators.ToArray();
            this.from = fromValues.ToArray();
            this.to = toValues.ToArray();
        }
        private static Ixtarex.Util.FieldOrPropertyInfo FindMember(System.Type type, string name)
        {
            // Named as the movies' scripts name them (scaleX, alpha) or as the members are (ScaleX).
            const System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase;
            System.Reflection.PropertyInfo property = type.GetProperty(name, flags);
            if (property != null && property.CanWrite && property.CanRead)
            {
                return Ixtarex.Util.FieldOrPropertyInfo.GetFieldOrPropertyFrom(property);
            }
            System.Reflection.FieldInfo field = type.GetField(name, flags);
            return field == null ? null : Ixtarex.Util.FieldOrPropertyInfo.GetFieldOrPropertyFrom(field);
        }
        private void OnTick(object sender, System.EventArgs e)
        {
            this.time += this.ticker.Dt / 1000f * this.TimeScale;
            if (this.time < this.startTime)
            {
                return;
            }
            if (!this.isRunning)
            {
                this.isRunning = true;
                if (!this.reversed && (this.targetPropertyInfos == null || !this.properties.ImmediateRender))
                {
                    this.SetFromTo();
                }
            }
            if (this.time >= this.endTime)
            {
                this.Kill(true);
                return;
            }
            this.InterpolateValues(this.ease(this.time - this.startTime, 0, 1, this.duration));
        }
        private void InterpolateValues(double timeRatio)
        {
            if (this.reversed)
            {
                timeRatio = 1 - timeRatio;
            }
            for (int i = 0; i < this.targetPropertyInfos.Length; i++)
            {
                this.interpolatorDelegates[i](i, this.targetPropertyInfos[i], timeRatio);
            }
        }
        /// <summary>
        /// One interpolator per supported member type. The index selects the matching from and to
        /// entries.
        /// </summary>
        private void IntegerInterpolator(int index, Ixtarex.Util.FieldOrPropertyInfo targetPropertyInfo, double ratio)
        {
            targetPropertyInfo.SetValue(this.target, (int)System.Math.Round(this.Interpolate(index, ratio)));
        }
        private void FloatInterpolator(int index, Ixtarex.Util.FieldOrPropertyInfo targetPropertyInfo, double ratio)
        {
            targetPropertyInfo.SetValue(this.target, (float)this.Interpolate(index, ratio));
        }
        private void DoubleInterpolator(int index, Ixtarex.Util.FieldOrPropertyInfo targetPropertyInfo, double ratio)
        {
            targetPropertyInfo.SetValue(this.target, this.Interpolate(index, ratio));
        }
        private double Interpolate(int index, double ratio)
        {
            double from = (double)this.from[index];
            return from + ((double)this.to[index] - from) * ratio;
        }
        public object Target
        { get { return this.target; } }
        /// <summary>
        /// Seconds before the members start to move; a change holds from the next run.
        /// </summary>
        public float Delay
        {
            get { return this.startTime; }
            set
            {
                this.startTime = value;
                this.endTime = this.startTime + this.duration;
            }
        }
        /// <summary>
        /// Seconds the members take to move; a change holds from the next run.
        /// </summary>
        public float Duration
        {
            get { return this.duration; }
            set
            {
                this.duration = value;
                this.endTime = this.startTime + this.duration;
            }
        }
        /// <summary>
        /// Calls callback with param once delay seconds have passed; killing the tween first
        /// cancels the call.
        /// </summary>
        public static Tween DelayedCall(float delay, DelayedDelegate callback, object param = null)
        {
            Tween tween = new Tween(null, 0, new Ixtarex.Engine.UI.Animation.TweenProperties(null, delay));
            tween.Complete += sender => callback(param);
            return tween;
        }
        /// <summary>
        /// A menu's closing animation: the target fades out, then takes its alpha back for its next
        /// showing; the task ends then.
        /// </summary>
        public static System.Threading.Tasks.Task AnimationClosing(Ixtarex.Engine.UI.Flash.Display.DisplayObject target, float duration = 0.25f)
        {
            var closed = new System.Threading.Tasks.TaskCompletionSource<bool>();
            float alpha = target.Alpha;
            Tween tween = new Tween(target, duration, new Ixtarex.Engine.UI.Animation.TweenProperties(new { Alpha = 0f }));
            tween.Complete += sender =>
            {
                target.Alpha = alpha;
                closed.TrySetResult(true);
            };
            return closed.Task;
        }
        private delegate void InterpolatorDelegate(int index, Ixtarex.Util.FieldOrPropertyInfo targetPropertyInfo, double ratio);
    }
}
