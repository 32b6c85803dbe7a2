/*
 * Exposes a native animation binder to managed code as an engine component. ConstructNative gets
 * the native object's pointer from AnimationBinderComponent_Construct and stores it in Handle.
 * Every other extern declared below takes that pointer as its first argument, so ConstructNative
 * must have run before any of them is called. The public properties carry editor metadata: a .bdae
 * file picker, a clip choice list fed by CurrentClip_Values, and a TimeMS range bounded by
 * TimeMSMin and CurrentClipLength. The cinematic entry points are explicit ICinematicPlayable
 * implementations, so they are reachable only through a reference of that interface type.
 */
using Ixtarex.Logs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Lists the component under the "Animation/Animation Binder" path, with the attribute's second
    /// argument set to false.
    /// </summary>
    [ComponentAttribute("Animation/Animation Binder", false)]
    public class AnimationBinderComponent : BaseAnimatorComponent, IAnimator, IBakeable, ICinematicPlayable
    {
        #region Public Properties

        /// <summary>
        /// The editor offers only files matching "*.bdae" for this list, under the label "Bdae
        /// animation".
        /// </summary>
        [Util.FileNameAttribute("Bdae animation", "*.bdae")]
        public List<string> Filenames { set { } }

        /// <summary>
        /// CurrentClip is a clip index. ChoiceAttribute names its source of choices only by the
        /// string "CurrentClip_Values", so renaming that property silently breaks the link.
        /// </summary>
        [Util.AnimationClipAttribute]
        [Util.ChoiceAttribute("CurrentClip_Values")]
        public int CurrentClip { set { } }

        /// <summary>
        /// Exposed to sequence scripting, so sequences can read the current clip's length.
        /// </summary>
        [Sequences.ScriptableAttribute]
        public float CurrentClipLength
        {
            // NoInlining keeps each accessor as a separate call rather than letting the JIT fold
            // it into callers.
            [MethodImpl(MethodImplOptions.NoInlining)] get; 
        }

        [System.ComponentModel.BrowsableAttribute(false)]
        public bool GenerateUniqueID { set { } }

        public bool RandomizeTimeOffset { set { } }

        public float TimeScale { set { } }

        /// <summary>
        /// Both bounds are property names given as strings and read at edit time. For example, with
        /// TimeMSMin at 0 and a 1200 clip length, the editor limits TimeMS to 0..1200.
        /// </summary>
        [Util.RangeAttribute("TimeMSMin","CurrentClipLength")]
        public float TimeMS { set { } }

        /// <summary>
        /// Hidden from the property grid and skipped by templates. It exists only to supply the
        /// name-to-index choices that CurrentClip's ChoiceAttribute points at.
        /// </summary>
        [System.ComponentModel.BrowsableAttribute(false)]
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public Dictionary<string, int> CurrentClip_Values 
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get; 
        }

        /// <summary>
        /// Excluded from templates, like CurrentClip_Values.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnoreAttribute(true)]
        public string CurrentClipName { set { } }

        protected bool Loop_private { set { } }

        protected int CurrentClip_private { set { } }

        public int ClipCount 
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get; 
        }

        public float Time { set { } }

        public float TimeMSMin
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
        }

        /// <summary>
        /// Subscribers receive a single bool argument each time the event is raised.
        /// </summary>
        public event Action<bool> OnLoaded;

        #endregion

        #region Native Variables

        /// <summary>
        /// "__Internal" binds against native code linked into the running executable rather than a
        /// separate library. Cdecl must match the native declarations. The returned pointer becomes
        /// Handle in ConstructNative.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr AnimationBinderComponent_Construct();

        /// <summary>
        /// Both bools in this file are marshalled as U1, a single byte, to match a one-byte native
        /// bool. With DllImport's default character set, the UID string is passed as an ANSI char
        /// pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AnimationBinderComponent_BindAnimationToNode_private(IntPtr self, IntPtr gameObject, IntPtr animatorSet, [MarshalAs(UnmanagedType.U1)] bool isAnimPackage, string UID);

        /// <summary>
        /// Declared as IntPtr rather than string. A string return type would make the marshaller
        /// take ownership of the native buffer and free it, so callers must convert the pointer
        /// themselves.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern IntPtr AnimationBinderComponent_GetClipName(IntPtr self, int idx);

        /// <summary>
        /// Name-to-index lookup, the reverse of GetClipName. The name is passed as an ANSI string.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int AnimationBinderComponent_GetClipIndex(IntPtr self, string name);

        /// <summary>
        /// Gives the upper bound for the idx arguments of GetClipName, GetClipStartTime,
        /// GetClipEndTime and GetClipLength.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int AnimationBinderComponent_GetClipCount(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AnimationBinderComponent_SetCurrentClip_private(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern int AnimationBinderComponent_GetCurrentClip_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float AnimationBinderComponent_GetCurrentClipLength(IntPtr self);

        /// <summary>
        /// The channel type enum crosses the boundary as its underlying integer value, and the bool
        /// result comes back as a single byte.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool AnimationBinderComponent_HasAnimationTrackOfType(IntPtr self, glitch.collada.SChannel.Type type);

        /// <summary>
        /// The start and end times are fetched per clip index, separately from GetClipLength.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float AnimationBinderComponent_GetClipStartTime(IntPtr self, int idx);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float AnimationBinderComponent_GetClipEndTime(IntPtr self, int idx);

        /// <summary>
        /// TimeMS and Time each have their own native getter and setter pair.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AnimationBinderComponent_SetTimeMS(IntPtr self, float value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float AnimationBinderComponent_GetTimeMS(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float AnimationBinderComponent_GetTimeMSMin(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AnimationBinderComponent_SetTime(IntPtr self, float value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float AnimationBinderComponent_GetTime(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        static extern bool AnimationBinderComponent_GetLoop_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AnimationBinderComponent_SetLoop_private(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool loop);

        /// <summary>
        /// The scale is read from and written to the native binder. No value is cached in managed
        /// code by these externs.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float AnimationBinderComponent_GetTimeScale(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AnimationBinderComponent_SetTimeScale(IntPtr self, float timeScale);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern float AnimationBinderComponent_GetClipLength(IntPtr self, int clip);

        /// <summary>
        /// Activation and deactivation are separate native calls, each taking only the binder
        /// pointer.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AnimationBinderComponent_Activate_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AnimationBinderComponent_Deactivate_private(IntPtr self);

        #endregion

        #region Enum
        /// <summary>
        /// Each member carries an explicit value, so reordering the members does not change the
        /// integers that are stored or passed on.
        /// </summary>
        public enum InterpolationModeType
        {
            Default = 0,
            Step = 1,
            Linear = 2,
            KeySnap = 3,
        };
        #endregion

        #region Private and Protected Properties

        private string BakedDataPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
        }

        private string AnimationPackageFilename
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
        }

        private string Filename
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get;
        }

        #endregion

        #region Private and Protected Fields

        /// <summary>
        /// We need that function to avoid the bind of another animation when the game has been paused
        /// </summary>
        private bool isCreated = false;

        /// <summary>
        /// Backing list for the .bdae file names exposed through Filenames.
        /// </summary>
        private List<string> filenames;

        /// <summary>
        /// Backing map from clip name to clip index, returned by CurrentClip_Values.
        /// </summary>
        private Dictionary<string, int> currentClip_Values;

        private bool loop;

        private bool isLoaded;

        private bool isDirty;

        private bool useBaseFileName;

        /// <summary>
        /// Public field holding a reference to a culler component. Any code with access to the
        /// binder can replace it.
        /// </summary>
        public AnimationCullerComponent animCullerComp;

        /// <summary>
        /// A single static instance shared by every binder. System.Random is not thread-safe, so
        /// using it from several threads at once needs outside locking.
        /// </summary>
        private static System.Random random = new System.Random();

        /// <summary>
        /// Both strings start with a newline followed by spaces, and Indent2 indents deeper than
        /// Indent1, for laying out multi-line text.
        /// </summary>
        private const string Indent1 = "\n                    ";
        private const string Indent2 = "\n                            ";
        #endregion

        #region Public Functions
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            // The native binder is made and known by its uid, so its events reach the handlers.
            base.OnCreate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnUpdate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnActivate()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnDeactivate()
        {
        }

        /// <summary>
        /// This method creates a unique id from game's unique id and appends it to the loaded filenames
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CreateUniqueID()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetUid()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Load()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConvertToColladaRootNode()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Initialize()
        {
        }

        /// <summary>
        /// Writes the useBaseFileName flag declared above.
        /// </summary>
        public bool UseBaseFileName { set { } }

        /// <summary>
        /// Read-only view of the isDirty field.
        /// </summary>
        public bool IsDirty
        {
            [MethodImpl(MethodImplOptions.NoInlining)] get; 
        }

        /// <summary>
        /// Public member required by IBakeable.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Bake()
        {
        }

        /// <summary>
        /// Takes separate input and output paths, so the source file and the converted file are
        /// kept apart.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConvertDAE(string inputPath, string outputPath)
        {
        }

        /// <param name="isAnimPackage">If the asset is an anim package we need to add the group to the file name</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BindAnimationToNode(IntPtr animatorNode, bool isAnimPackage, string uid = null)
        {
        }

        /// <summary>
        /// Explicit interface implementation: calling code must hold an ICinematicPlayable
        /// reference to reach BeginPlay, Play or EndPlay.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICinematicPlayable.BeginPlay()
        {
        }

        /// <summary>
        /// Play receives two times, an absolute one and one relative to the cinematic item.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICinematicPlayable.Play(float absoluteTime, float relativeTime)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void ICinematicPlayable.EndPlay()
        {
        }

        #endregion

        #region Private and Protected Functions
        /// <summary>
        /// Overrides the base hook so that the base class's Handle refers to a native binder object
        /// rather than some other native type.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void ConstructNative()
        {
            Handle = AnimationBinderComponent_Construct();
        }

        /// <summary>Bind an animation file to given Animator.</summary>
        /// <param name="gameObject">The node target object to animate.</param>
        /// <param name="animatorSet">AnimatorSet object ID to bind to.</param>
        /// <param name="UID">Unique ID used for binding multiple instances of the component</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void BindAnimationToNode_private(IntPtr gameObject, IntPtr animatorSet, [MarshalAs(UnmanagedType.U1)] bool isAnimPackage, string UID)
        {
        }


        /// <summary>
        /// Looping animations do not stop, they go back to the start time when reaching end time all the time. Non looping animations stop
        /// when they reach end time.
        /// </summary>
        /// <value>Control looping behavior.</value>
        public bool Loop
        {
            // Loop exposes only a setter here, so managed code cannot read the looping state
            // through this property.
            [MethodImpl(MethodImplOptions.NoInlining)] set { }
        }

        /// <summary>
        /// Protected, so only this class and its subclasses can trigger activation through this
        /// method.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Activate_private()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Deactivate_private()
        {
        }
        #endregion
    }
}
