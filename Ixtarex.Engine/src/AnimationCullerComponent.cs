/*
 * Wraps a native animation culler as an engine component. The native object is reached through the
 * self pointer, which starts as IntPtr.Zero and is handed to other code through the explicit
 * INativeReference.Self getter. Four "__Internal" Cdecl entry points cover native construction,
 * starting with an owner game object, stopping and destruction. Two public static flags hold one
 * value shared by every culler. The autoDestroy and disposed fields, together with the IDisposable
 * members, carry the disposal state.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Ixtarex.Engine
{
    #region KeepInHeadlessMode...
    /// <summary>
    /// Lists the component under "Animation/AnimationCullerComponent", and
    /// KeepInHeadlessModeAttribute is given false.
    /// </summary>
    [ComponentAttribute("Animation/AnimationCullerComponent", false)]
    [KeepInHeadlessModeAttribute(false)]
    public class AnimationCullerComponent : Component, IDisposable, INativeReference
    {
#endregion

        #region FastAccess...
        /// <summary>
        /// Static public fields rather than per-instance settings: one write changes the value seen
        /// by every culler, and both start as false.
        /// </summary>
        public static bool AnimationCullerEnabled = false;
        public static bool AnimationCullerLowEndDevice = false;

#endregion

        #region Native declarations...

        /// <summary>
        /// Takes the same pointer that Construct returned.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void AnimationCullerComponent_Destruct(IntPtr self);


        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr AnimationCullerComponent_Construct();

        /// <summary>
        /// The second pointer identifies the native game object that owns the component.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AnimationCullerComponent_Start_private(IntPtr self, IntPtr gameObjectOwner);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        static extern void AnimationCullerComponent_Stop_private(IntPtr self);

#endregion

        #region public Properties...

        /// <summary>
        /// Provide a reference to the native version of the component.
        /// </summary>
        [Templates.TemplateIgnoreAttribute(true)]
        IntPtr INativeReference.Self
        {
            // Returns the stored pointer unchanged, which is IntPtr.Zero until a native object has
            // been assigned. Callers should check for zero before passing it to native code.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return self;
            }
        }

#endregion

        #region private and protected Access...

        /// <summary>
        /// Declaration of all native variables needed by this component.
        /// </summary>
        [Templates.TemplateIgnoreAttribute(true)]
        IntPtr self = IntPtr.Zero;

        /// <summary>
        /// Protected event, so only this class and subclasses can subscribe or raise it.
        /// </summary>
        protected event Action Disposing;
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AnimationCullerComponent()
        {
        }

        #region public Functions...
        /// <summary>
        /// Public, with no parameters, so it can be attached directly as an Action handler.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AnimatorComponent_Disposing()
        {
        }
        
        #endregion

        #region protected and private Functions...

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
        }

        /// <summary>
        /// Its signature matches a handler for GameApplication data-change notifications.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Game_DataChanged(object sender, GameApplication.DataChangedEventArgs e)
        {
        }

        /// <summary>
        /// autoDestroy defaults to true when callers omit it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
        }
        #endregion

        #region IDisposable Implementation
        /// <summary>
        /// Starts true, and InitSelf takes a flag of the same name.
        /// </summary>
        private bool autoDestroy = true;
        /// <summary>
        /// Starts false, so a new instance counts as not yet disposed.
        /// </summary>
        private bool disposed = false;

        /// <summary>
        /// With both Dispose members present, a call through an IDisposable reference (including a
        /// using block) goes to this one, while a direct call on the class goes to the public
        /// Dispose.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        /// <summary>
        /// Virtual, so subclasses can override it. The disposing flag lets one method serve both
        /// kinds of call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
        }
#endregion

#region Native functions...

        /// <summary>
        /// Virtual hook that subclasses can override to create their own native object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
        }
        
        /// <summary>
        /// Finish initialization of native variables and assume default component values.
        /// </summary>
        /// <param name="gameObjectOwner">GameObject containing the animator to try culling.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Start_private(IntPtr gameObjectOwner)
        {
        }

        /// <summary>
        /// Protected and parameterless, so stopping needs no owner pointer, unlike starting.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Stop_private()
        {
        }
#endregion
    }
}
