/*
 * Wraps a native ambience sound in a managed class that implements ISound, IDisposable and
 * INativeReference. The static imports use the C calling convention and are resolved by entry name
 * from "__Internal". They create the native sound from a label string and a position pointer,
 * destroy it, play, pause and stop it, and move it. Every import except the constructor takes the
 * native object's pointer first.
 */
namespace Ixtarex.Engine
{
    using Ixtarex.Templates;
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    public class SoundAmbience : ISound, IDisposable, INativeReference
    {
        [TemplateIgnore(true)]
        private IntPtr self;
        private bool autoDestroy;
        private bool disposed;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="SoundAmbience_Destruct")]
        private static extern void SoundAmbience_Destruct(IntPtr self);

        /// <summary>
        /// The position crosses as a pointer, so the memory behind it must stay valid for the whole
        /// call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="SoundAmbience_Construct")]
        private static extern IntPtr SoundAmbience_Construct(string label, IntPtr position);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="SoundAmbience_Stop")]
        private static extern void SoundAmbience_Stop(IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="SoundAmbience_Play")]
        private static extern void SoundAmbience_Play(IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="SoundAmbience_Pause")]
        private static extern void SoundAmbience_Pause(IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [DllImport("__Internal", CallingConvention=CallingConvention.Cdecl, EntryPoint="SoundAmbience_SetPosition")]
        private static extern void SoundAmbience_SetPosition(IntPtr self, IntPtr position);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SoundAmbience(string label, Vector3 position)
        {
        }

        /// <summary>
        /// Stop has two overloads, and C# binds a call written as Stop() to the parameterless one.
        /// This overload is reached only when fadeOut is passed explicitly.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop(float fadeOut = -1f)
        {
        }

        /// <summary>
        /// Code in a subclass can subscribe to this field-like event, but only SoundAmbience itself
        /// can invoke it.
        /// </summary>
        protected event Action Disposing;

        /// <summary>
        /// As an explicit interface member, the pointer is reachable only through an
        /// INativeReference reference.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
        }

        /// <summary>
        /// A call through an IDisposable reference, as a using statement makes, runs this explicit
        /// implementation. A call on a SoundAmbience variable runs the public Dispose.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
        }

        /// <summary>
        /// Takes the position as a Vector3, while the import takes a pointer; being virtual, a
        /// subclass can override it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(string label, Vector3 position)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Stop()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Play()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Pause()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPosition(Vector3 position)
        {
        }
    }
}
