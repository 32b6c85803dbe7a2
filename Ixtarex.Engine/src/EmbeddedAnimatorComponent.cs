/*
 * Wraps a native embedded animator in a managed component. Each extern names a Cdecl entry point
 * in native code linked into the running process, and takes the native object's pointer as its
 * first argument. ConstructNative stores the pointer from the construct call in Handle.
 * CurrentClip and CurrentClipName reach native through INativeReference.Self. The public play,
 * pause and stop helpers choose a clip through CurrentClip or CurrentClipName, and start or halt
 * playback only by setting Enabled. Node binding, cinematic playback and fast-access members are
 * implemented explicitly, so they are reached only through their interfaces.
 */
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using glitch.collada;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
  [Component("Animation/Embedded Animator", false)]
  [Scriptable]
  [KeepInHeadlessMode(false)]
  public class EmbeddedAnimatorComponent : BaseAnimatorComponent, IColladaNodeComponent, IAnimator, ICinematicPlayable, IFastAccess
  {
    /// <summary>
    /// Static, so every animator in the process draws from this one Random instance.
    /// </summary>
    private static System.Random random;
    private bool htv;
    public AnimationCullerComponent animCullerComp; 
    /// <summary>
    /// Static, so one map from FastTokenKey to int is shared by every instance instead of being
    /// held per component.
    /// </summary>
    private static Dictionary<FastTokenKey, int> __FastAccessMap;

    /// <summary>
    /// This enum crosses the native boundary as its underlying int, in both SetInterpolationMode
    /// and GetInterpolationMode. Renumbering a member therefore changes what the native animator
    /// receives and how a returned value is read.
    /// </summary>
    public enum InterpolationModeType
    {
      Default = 0,
      Step = 1,
      Linear = 2,
      KeySnap = 3
    }

    public bool RandomizeTimeOffset
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// __Internal resolves the symbol from native code linked into the running process rather than
    /// from a separate library file. ConstructNative keeps the pointer this returns.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_Construct")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern IntPtr EmbeddedAnimatorComponent_Construct();

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void ConstructNative()
    {
      // The native constructor's pointer is kept in Handle, the component's link to the native
      // animator it drives.
      Handle = EmbeddedAnimatorComponent_Construct();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public EmbeddedAnimatorComponent(IntPtr animatorNode)
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_BindTo_private")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedAnimatorComponent_BindTo_private(IntPtr self, IntPtr gameObject, IntPtr animatorSet);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void BindTo_private(IntPtr gameObject, IntPtr animatorSet)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IColladaNodeComponent.BindToNode(IntPtr animatorNode)
    {
    }

    /// <summary>
    /// Choice names CurrentClip_Values as a string, so renaming that property breaks the choice
    /// list without a compile error. The stored value itself is a clip index.
    /// </summary>
    [Choice("CurrentClip_Values")]
    [AnimationClip]
    public int CurrentClip
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // The clip index is read from native on every get, so there is no managed copy that could
        // go stale. Self is reached through the INativeReference cast.
        return EmbeddedAnimatorComponent_GetCurrentClip_private(((INativeReference)this).Self);
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        // The setter passes the index to native with no range test against ClipCount, so PlayClip
        // and Play(int, handler) pass any int straight through.
        EmbeddedAnimatorComponent_SetCurrentClip_private(((INativeReference)this).Self, value);
      }
    }

    [TemplateIgnore(true)]
    [Browsable(false)]
    public Dictionary<string, int> CurrentClip_Values
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    [TemplateIgnore(true)]
    public string CurrentClipName
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // Two native calls are made, one through CurrentClip for the index and one to GetClipName.
        // PtrToStringAnsi then copies the ANSI text into a new managed string, and yields null if
        // the pointer is IntPtr.Zero.
        return Marshal.PtrToStringAnsi(EmbeddedAnimatorComponent_GetClipName(((INativeReference)this).Self, CurrentClip));
      }
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// Returns a pointer to native ANSI text rather than a string. CurrentClipName copies that text
    /// with Marshal.PtrToStringAnsi.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetClipName")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern IntPtr EmbeddedAnimatorComponent_GetClipName(IntPtr self, int idx);

    /// <summary>
    /// The string argument uses the DllImport default of ANSI, the same form of text that
    /// GetClipName hands back.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetClipIndex")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int EmbeddedAnimatorComponent_GetClipIndex(IntPtr self, string name);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected override void OnCreate()
    {
      // The native animator is made and known by its uid, so its events reach the handlers.
      base.OnCreate();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnStart()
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

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void OnUpdate()
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetClipCount")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int EmbeddedAnimatorComponent_GetClipCount(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_SetCurrentClip_private")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedAnimatorComponent_SetCurrentClip_private(IntPtr self, int value);

    /// <summary>
    /// BeginPlay, Play and EndPlay are explicit implementations, separate from the public Play
    /// overloads below. They are only reachable through an ICinematicPlayable reference.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void ICinematicPlayable.BeginPlay()
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void ICinematicPlayable.Play(float absoluteTime, float relativeTime)
    {
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void ICinematicPlayable.EndPlay()
    {
    }

    /// <summary>
    /// Also the upper bound named in the Range attribute on TimeMS.
    /// </summary>
    [Scriptable]
    public float CurrentClipLength
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetCurrentClipLength")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern float EmbeddedAnimatorComponent_GetCurrentClipLength(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetCurrentClip_private")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern int EmbeddedAnimatorComponent_GetCurrentClip_private(IntPtr self);

    public float TimeScale
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_SetInterpolationMode")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedAnimatorComponent_SetInterpolationMode(IntPtr self, EmbeddedAnimatorComponent.InterpolationModeType value);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetInterpolationMode")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern EmbeddedAnimatorComponent.InterpolationModeType EmbeddedAnimatorComponent_GetInterpolationMode(IntPtr self);

    /// <summary>
    /// U1 marshals the result as a one-byte bool, not the four-byte BOOL that bool uses by default.
    /// GetLoop's result and SetLoop's argument are marshalled the same way.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_HasAnimationTrackOfType")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool EmbeddedAnimatorComponent_HasAnimationTrackOfType(IntPtr self, SChannel.Type type);

    /// <summary>
    /// Start time, end time and GetClipLength all take a clip index, so any clip can be queried,
    /// not only the one now selected.
    /// </summary>
    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetClipStartTime")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern float EmbeddedAnimatorComponent_GetClipStartTime(IntPtr self, int idx);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetClipEndTime")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern float EmbeddedAnimatorComponent_GetClipEndTime(IntPtr self, int idx);

    /// <summary>
    /// Range reads its bounds from TimeMSMin and CurrentClipLength by name, so the allowed span
    /// follows whichever clip is current. Renaming either property breaks the attribute.
    /// </summary>
    [Range("TimeMSMin", "CurrentClipLength")]
    public float TimeMS
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_SetTimeMS")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedAnimatorComponent_SetTimeMS(IntPtr self, float value);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetTimeMS")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern float EmbeddedAnimatorComponent_GetTimeMS(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetTimeMSMin")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern float EmbeddedAnimatorComponent_GetTimeMSMin(IntPtr self);

    public EmbeddedAnimatorComponent.InterpolationModeType InterpolationMode
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    protected int CurrentClip_private
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    public float Time
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_SetTime")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedAnimatorComponent_SetTime(IntPtr self, float value);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetTime")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern float EmbeddedAnimatorComponent_GetTime(IntPtr self);

    public float TransitionLength
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_SetTransitionLength")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedAnimatorComponent_SetTransitionLength(IntPtr self, float length);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetTransitionLength")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern float EmbeddedAnimatorComponent_GetTransitionLength(IntPtr self);

    /// <summary>
    /// Lower bound named in the Range attribute on TimeMS.
    /// </summary>
    public float TimeMSMin
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_Activate_private")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedAnimatorComponent_Activate_private(IntPtr self);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void Activate_private()
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_Deactivate_private")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedAnimatorComponent_Deactivate_private(IntPtr self);

    [MethodImpl(MethodImplOptions.NoInlining)]
    protected void Deactivate_private()
    {
    }

    public int ClipCount
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void FakeUpdate(float deltaTime)
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_FakeUpdate")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedAnimatorComponent_FakeUpdate(IntPtr self, float deltaTime);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetClipLength")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern float EmbeddedAnimatorComponent_GetClipLength(IntPtr self, int clip);

    public bool Loop
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
      }
    }

    /// <summary>
    /// Plays the named clip, looping or once.
    /// </summary>
    public void PlayAnimation(string clipName, bool loop)
    {
      // Loop is assigned before the clip is chosen. The clip is picked by name through
      // CurrentClipName rather than by index.
      Loop = loop;
      CurrentClipName = clipName;
    }

    /// <summary>
    /// Holds the animation where it is until ResumeAnimation.
    /// </summary>
    public void PauseAnimation()
    {
      // Pausing only clears Enabled, the same step Stop takes, so IsStopped reads true while
      // paused.
      Enabled = false;
    }

    public void ResumeAnimation()
    {
      // Does the same as the parameterless Play: both just set Enabled back to true.
      Enabled = true;
    }

    /// <summary>
    /// Makes the clip of that index the one played.
    /// </summary>
    public void PlayClip(int clip)
    {
      // Hands the index to CurrentClip's setter, which sends it to native unchecked.
      CurrentClip = clip;
    }

    /// <summary>
    /// Plays the clip of that index; the handler hears the events the animation raises.
    /// </summary>
    public void Play(int clip, AnimatorEventHandler handler)
    {
      // The handler is added before the clip is set, so it is already subscribed when the clip
      // changes. Nothing in this class removes it, so passing the same handler on several calls
      // subscribes it once more each time under ordinary delegate rules.
      EventHandlers += handler;
      PlayClip(clip);
    }

    /// <summary>
    /// Plays the animation again after Stop.
    /// </summary>
    public void Play()
    {
      Enabled = true;
    }

    /// <summary>
    /// Only Enabled is cleared; this method does not touch the current clip, the time or the loop
    /// setting.
    /// </summary>
    public void Stop()
    {
      Enabled = false;
    }

    public bool IsStopped
    {
      // Reads the same flag that PauseAnimation, ResumeAnimation, Play and Stop write, so it
      // cannot tell a pause from a stop.
      get { return !Enabled; }
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_SetLoop")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedAnimatorComponent_SetLoop(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool loop);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetLoop")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    [return: MarshalAs(UnmanagedType.U1)]
    private static extern bool EmbeddedAnimatorComponent_GetLoop(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_GetTimeScale")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern float EmbeddedAnimatorComponent_GetTimeScale(IntPtr self);

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_SetTimeScale")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedAnimatorComponent_SetTimeScale(IntPtr self, float timeScale);

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void UpdateBlending(float deltaTimeMs)
    {
    }

    [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl, EntryPoint = "EmbeddedAnimatorComponent_UpdateBlending")]
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static extern void EmbeddedAnimatorComponent_UpdateBlending(IntPtr self, float deltaTimeMs);

    /// <summary>
    /// Explicit, so fast-access writes arrive only through an IFastAccess reference.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    void IFastAccess.SetFastValue(int token, int level, object value)
    {
    }

    /// <summary>
    /// The static constructor runs once for the type, before the class is first used, so whatever
    /// it prepares in the static fields is shared by all animators.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    static EmbeddedAnimatorComponent()
    {
    }
  }
}
