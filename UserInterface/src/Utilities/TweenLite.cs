using Game;
using Ixtarex.Engine.UI.Flash.Display;
using static Ixtarex.Engine.UI.Animation.Tween;
namespace UserInterface.Utilities
{
    public class TweenLite : ITween
    {
        /// <summary>
        /// Distinct from the explicit ITween.IsComplete below: writes made through an ITween
        /// reference reach that setter, not this field.
        /// </summary>
        public bool IsComplete;
        private EaseDelegate ease;
        private object cancellationToken;
        private int tagNum;
        private int repeatCount;
        private long delay;
        private long startTime;
        private long startAndDelayTime;
        private bool isBackward;
        private bool useFrame;
        private bool useYoyo;
        private bool useBezier;
        private bool useBrightness;
        private bool useSaturation;
        private bool useContrast;
        private bool useTint;
        private bool useX;
        private bool useY;
        private bool useScaleX;
        private bool useScaleY;
        private bool useWidth;
        private bool useHeight;
        private bool useRotationX;
        private bool useRotationY;
        private bool useRotationZ;
        private bool useAlpha;
        /// <summary>
        /// Each animatable value is kept as a start, factor and end triple, with a use flag of the
        /// matching name above.
        /// </summary>
        private float startX;
        private float factorX;
        private float endX;
        private float startY;
        private float factorY;
        private float endY;
        private float startScaleX;
        private float factorScaleX;
        private float endScaleX;
        private float startScaleY;
        private float factorScaleY;
        private float endScaleY;
        private float startWidth;
        private float factorWidth;
        private float endWidth;
        private float startHeight;
        private float factorHeight;
        private float endHeight;
        private float startRotationX;
        private float factorRotationX;
        private float endRotationX;
        private float startRotationY;
        private float factorRotationY;
        private float endRotationY;
        private float startRotationZ;
        private float factorRotationZ;
        private float endRotationZ;
        private float startAlpha;
        private float factorAlpha;
        private float endAlpha;
        private float[] bezierProp;
        private float[,] beziers;
        /// <summary>
        /// Tint is held both as one int and as separate tintR, tintG and tintB floats.
        /// </summary>
        private int tintColor;
        private float tintR;
        private float tintG;
        private float tintB;
        /// <summary>
        /// Brightness, contrast and saturation keep only a factor and an end value; there is no
        /// start field for them.
        /// </summary>
        private float factorBrightness;
        private float endBrightness;
        private float factorContrast;
        private float endContrast;
        private float factorSaturation;
        private float endSaturation;
        private bool isStartFrame;
        private bool isUpdateFrame;
        /// <summary>
        /// The settings read as the tween starts, and the TweenMax that runs them on the shared
        /// ticker; this tween reports its steps.
        /// </summary>
        private TweenLiteArgs args;
        private TweenMax tween;
        /// <summary>
        /// Each callback has its own parameter object next to it.
        /// </summary>
        public TweenDelegate OnStart;
        public object OnStartParam;
        public TweenDelegate OnUpdate;
        public object OnUpdateParam;
        public TweenDelegate OnComplete;
        public object OnCompleteParam;
        public TweenDelegate OnRepeat;
        public object OnRepeatParam;
        bool ITween.IsComplete
        {
            get
            {
                return IsComplete;
            }
            set
            {
                IsComplete = value;
                if (tween != null) tween.IsComplete = value;
            }
        }
        public int TagNum
        {
            set
            {
            }
        }
        /// <summary>
        /// Public Repeat has a private setter, so from outside the class this interface setter is
        /// the only way to assign a repeat count.
        /// </summary>
        int ITween.Repeat
        {
            set
            {
            }
        }
        float ITween.Value
        {
            get
            {
                return Ratio;
            }
        }
        public DisplayObject Target
        {
            get;
            set;
        }
        public object CancellationToken
        {
            set
            {
            }
        }
        public float Duration { get; set; }
        public float CurrentTime { get; private set; }
        public float Ratio { get; set; }
        public int Repeat { get; private set; }
        public int FrameCount { get; private set; }
        public TweenLite(DisplayObject target, int duration, TweenLiteArgs args, bool isBackward, int tagNum, object cancellationToken)
        {
            Target = target;
            Duration = duration;
            this.tagNum = tagNum;
            this.cancellationToken = cancellationToken;
            InitProperties(args, isBackward);
            Start();
        }
        private void InitProperties(TweenLiteArgs args, bool isBackward)
        {
            this.args = args;
            this.isBackward = isBackward;
            if (args != null) OnComplete = args.OnComplete;
        }
        /// <summary>
        /// The startX and startY parameters hide the fields of the same names; use this.startX and
        /// this.startY to reach the fields.
        /// </summary>
        protected void InitBezierProp(float startX, float startY, float[,] beziers)
        {
        }
        /// <summary>
        /// A tween with no target tweens a blank sprite, as a timer.
        /// </summary>
        private void Start()
        {
            tween = new TweenMax(Target ?? new Sprite(), (int)Duration, args, isBackward, tagNum, cancellationToken);
            tween.OnUpdate = (t, param) => { Update(); if (OnUpdate != null) OnUpdate(this, OnUpdateParam); };
            tween.OnComplete = (t, param) => { Update(); if (OnComplete != null) OnComplete(this, OnCompleteParam); };
            tween.OnRepeat = (t, param) => { if (OnRepeat != null) OnRepeat(this, OnRepeatParam); };
        }
        /// <summary>
        /// The tween counts the ticker's time from its next update, not its frames.
        /// </summary>
        public void SetUseFastTicker()
        {
            tween.SetUseFastTicker();
        }
        /// <summary>
        /// Takes the time, ratio and end the shared ticker's step reached.
        /// </summary>
        public void Update()
        {
            CurrentTime = tween.CurrentTime;
            Ratio = tween.Ratio;
            IsComplete = tween.IsComplete;
        }
        private void ChangeTintFactor(float n)
        {
        }
        private void ChangeBezierFactor(float n)
        {
        }
        public void Kill()
        {
            tween.Kill();
        }

        /// <summary>
        /// The tween runs again (from its start) once it was stopped.
        /// </summary>
        public void Resume()
        {
            tween.Begin();
        }
        /// <summary>
        /// Runs the tween from its start, over its Duration (one set since it was made counts).
        /// </summary>
        public void Play()
        {
            tween.Kill();
            Start();
        }

        /// <summary>
        /// The tween lasts that many seconds from its next Play.
        /// </summary>
        public void InitDuration(float seconds)
        {
            Duration = seconds * 1000f;
        }

        /// <summary>
        /// Whether the tween runs and still waits out its delay.
        /// </summary>
        public bool InDelayPause
        {
            get { return tween.InDelay; }
        }

        /// <summary>
        /// Starts a tween of target over duration seconds with the options' settings; a null target
        /// makes it a timer.
        /// </summary>
        public static TweenLite To(DisplayObject target, float duration, TweenLiteOptions options)
        {
            options.ApplyTo(target);
            if (target != null && options.TargetVisible.HasValue)
                target.Visible = options.TargetVisible.Value;
            return new TweenLite(target, (int)(duration * 1000), options.Args, false, TweenMax.NO_TAG, null);
        }
        /// <summary>
        /// Kills the tweens of target; they make no completion call.
        /// </summary>
        public static void KillTweensOf(DisplayObject target)
        {
            TweenMax.KillAllByTarget(target);
        }
    }
}
