using System;
using System.Collections.Generic;
using Ixtarex.Util;
using Ixtarex.Aspects;
using System.Runtime.InteropServices;
using Ixtarex.Templates;

namespace Ixtarex.Engine
{
    public class Profiler : IDisposable, INativeReference
    {
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_Destruct(IntPtr self);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_OpenTALROLINDebugger();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_PushEvent_private(string name);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_PushEvent_private0(IntPtr eventName);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_PushEvent_private1(string name, string description);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_PushEvent_private2(IntPtr eventName, IntPtr eventDescription);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_PopEvent_private();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_RegisterThread_private(string name);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_AddTimeEvent_private(string name);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_Start_private();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_Stop_private();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool Profiler_GetEliminateRaster_private();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_SetEliminateRaster_private([MarshalAs(UnmanagedType.I1)] bool value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool Profiler_GetEliminateDrawCalls_private();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_SetEliminateDrawCalls_private([MarshalAs(UnmanagedType.I1)] bool value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_GetStats(IntPtr gameObject, IntPtr ret);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_RegisterAllocation_private(UInt32 adress, string name, UInt32 size, UInt32 line);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_RegisterAllocation_private0(UInt32 adress, string name, UInt32 size, UInt32 line, UInt32 allocator);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern UInt32 Profiler_RegisterAllocator_private(string name);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_SetEnableNetworkProfiling([MarshalAs(UnmanagedType.I1)] bool enableNetworkProfiling);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.I1)]
        static extern bool Profiler_GetEnableNetworkProfiling();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_ResetBitsSent_private();
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern void Profiler_AddBitsSent_private(uint byteSent);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static extern Int32 Profiler_GetBitsSent();

        public struct SceneStats
        {
            public uint TriangleCount;
            public uint VertexCount;
            public uint IndexCount;
        }

        private class MemoryAllocator
        {
            uint allocator;
            
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public MemoryAllocator(uint allocator)
	        {
                this.allocator = allocator;
            }
        }
        
        public class ScopedEvent : IDisposable
        {
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public ScopedEvent([System.Runtime.CompilerServices.CallerMemberName] string eventName = null)
            {
	            if (eventName != null)
                {
                    Profiler.PushEvent(eventName);
                }
                else
                {       
   	                Profiler.PushEvent();
                }		
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            void IDisposable.Dispose()
            {
	            Profiler.PopEvent();
            }
        }

        public class TimedScope : IDisposable
        {
            string name;
            System.Diagnostics.Stopwatch sw;
            long threshold;
            bool pushEvent;

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            public TimedScope(string name, bool pushEvent = true, long threshold = 200) // default threshold = 200ms
            {
	            this.name = name;
                this.sw = System.Diagnostics.Stopwatch.StartNew();
                this.threshold = threshold;
                this.pushEvent = pushEvent;

                if (pushEvent)
                {
                    Profiler.PushEvent(name);
                }
            }

            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
            void IDisposable.Dispose()
            {
                if (pushEvent)
                {
                    Profiler.PopEvent();
                }

                sw.Stop();

                if (sw.ElapsedMilliseconds > threshold)
                {
                    Platform.Log(name + " " + sw.ElapsedMilliseconds.ToString());
                }
            }
        }

	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public Profiler() {
        }
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.Conditional("ENABLE_PROFILER")]
        public static void ResetBitsSent() {
		    Profiler.ResetBitsSent_private();
	    }
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.Conditional("ENABLE_PROFILER")]
        public static void AddBitsSent(UInt32 bitsSent) {
		    Profiler.AddBitsSent_private(bitsSent);
	    }
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.Conditional("ENABLE_PROFILER")]
        public static void RegisterAllocation(UInt32 adress, string name, UInt32 size, UInt32 line) {
		    Profiler.RegisterAllocation_private(adress, name, size, line);
	    }
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.Conditional("ENABLE_PROFILER")]
        public static void PushEvent([System.Runtime.CompilerServices.CallerMemberName] string eventName = null)
        {  
		    if (eventName != null)
		    {
			    Profiler.PushEvent_private(eventName);
		    }
		    else
		    {	
                #if ONLINE_PLATFORM
			    try
			    {
	                System.Diagnostics.StackFrame frame = new System.Diagnostics.StackFrame(1);
	                System.Reflection.MethodBase method = frame.GetMethod();

                    PushEvent(method.DeclaringType.Name+"."+method.Name);
			    }
			    catch { }
                #endif
		    }
	    }
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.Conditional("ENABLE_PROFILER")]
        public static void PushEvent(string eventName, string description) {
		    Profiler.PushEvent_private(eventName, description);
	    }
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.Conditional("ENABLE_PROFILER")]
        public static void PushEvent(IntPtr eventName) {
		    Profiler.PushEvent_private(eventName);
	    }
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.Conditional("ENABLE_PROFILER")]
        public static void PushEvent(IntPtr eventName, IntPtr description) {
		    Profiler.PushEvent_private(eventName, description);
	    }
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.Conditional("ENABLE_PROFILER")]
        public static void Start() {
		    Profiler.Start_private();
	    }
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.Conditional("ENABLE_PROFILER")]
        public static void PopEvent() {
		    Profiler.PopEvent_private();
	    }
	    /// <summary>
	    /// The current thread's events show under that name.
	    /// </summary>
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.Conditional("ENABLE_PROFILER")]
        public static void RegisterThread(string name) {
		    Profiler.Profiler_RegisterThread_private(name);
	    }
	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [System.Diagnostics.Conditional("ENABLE_PROFILER")]
        public static void AddTimeEvent(string name) {
		    Profiler.AddTimeEvent_private(name);
	    }

        [SetterAspect(Condition = "ENABLE_PROFILER")]
        public static bool EliminateRaster
        {
	        #pragma warning disable 414
	        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	        set { Profiler.SetEliminateRaster_private(value); }
	        #pragma warning restore 414
	    }

	    [SetterAspect(Condition = "ENABLE_PROFILER")]
        public static bool EliminateDrawCalls
        {
	        #pragma warning disable 414
	        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	        set { Profiler.SetEliminateDrawCalls_private(value); }
	        #pragma warning restore 414
	    }

	    [SetterAspect(Condition = "ENABLE_PROFILER")]
        public static bool EliminatePostProcesses
        {
	        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	        set
	        {
		        Profiler.EliminateRaster = value;
		        Profiler.EliminateDrawCalls = value;
	        }
        }

	    [TemplateIgnore(true)]
	    IntPtr INativeReference.Self
	    {
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		    get { return this.self; }
	    }

    #region INativeReference
	    [TemplateIgnore(true)]
	    private IntPtr self;
	    private Action disposingHandler;

	    protected event Action Disposing
	    {
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		    add
		    {
			    lock (this)
			    {
				    this.disposingHandler = (Action)System.Delegate.Combine(this.disposingHandler, value);
			    }
		    }
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		    remove
		    {
			    lock (this)
			    {
				    this.disposingHandler = (Action)System.Delegate.Remove(this.disposingHandler, value);
			    }
		    }
	    }

	    private Boolean autoDestroy;

	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected void InitSelf(IntPtr _self, bool autoDestroy = true)
	    {
		    this.self = _self;
		    this.autoDestroy = autoDestroy;
	    }

	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    private void CloseHandle()
	    {
		    if (this.disposingHandler != null)
		    {
			    this.disposingHandler();
		    }

		    if (this.self == IntPtr.Zero)
		    {
			    return;
		    }

		    if (this.autoDestroy)
		    {
			    this.autoDestroy = false;
			    Profiler.Profiler_Destruct(this.self);
		    }

		    this.self = IntPtr.Zero;
	    }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            if (this.disposed)
            {
                return;
            }

	        this.Dispose2(false);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void Dispose()
        {
	        this.Dispose2(true);
        }

	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected virtual void Dispose2(bool disposing)
	    {
		    if (!this.disposed)
		    {
			    this.CloseHandle();
			    this.disposed = true;
		    }
		    if (disposing)
		    {
			    GC.SuppressFinalize(this);
		    }
	    }
    #endregion

	    private bool disposed;


	    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    public static void OpenTALROLINDebugger() {
		    Profiler.Profiler_OpenTALROLINDebugger();
	    }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void PushEvent_private(string name) {
		    Profiler.Profiler_PushEvent_private(name);
	    }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void PushEvent_private(IntPtr eventName) {
		    Profiler.Profiler_PushEvent_private0(eventName);
	    }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void PushEvent_private(string name, string description) {
		    Profiler.Profiler_PushEvent_private1(name, description);
	    }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void PushEvent_private(IntPtr eventName, IntPtr eventDescription) {
		    Profiler.Profiler_PushEvent_private2(eventName, eventDescription);
	    }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void PopEvent_private() {
		    Profiler.Profiler_PopEvent_private();
	    }
    	
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void AddTimeEvent_private(string name) {
		    Profiler.Profiler_AddTimeEvent_private(name);
	    }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void Start_private() {
		    Profiler.Profiler_Start_private();
	    }
    	
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void Stop_private() {
		    Profiler.Profiler_Stop_private();
	    }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void SetEliminateRaster_private([MarshalAs(UnmanagedType.I1)] bool value) {
		    Profiler.Profiler_SetEliminateRaster_private(value);
	    }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void SetEliminateDrawCalls_private([MarshalAs(UnmanagedType.I1)] bool value) {
		    Profiler.Profiler_SetEliminateDrawCalls_private(value);
	    }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void RegisterAllocation_private(UInt32 adress, string name, UInt32 size, UInt32 line) {
		    Profiler.Profiler_RegisterAllocation_private(adress, name, size, line);
	    }
    	
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void RegisterAllocation_private(UInt32 adress, string name, UInt32 size, UInt32 line, UInt32 allocator) {
		    Profiler.Profiler_RegisterAllocation_private0(adress, name, size, line, allocator);
	    }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void ResetBitsSent_private() {
		    Profiler.Profiler_ResetBitsSent_private();
	    }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
	    protected static void AddBitsSent_private(UInt32 byteSent) {
		    Profiler.Profiler_AddBitsSent_private(byteSent);
	    }

        [SetterAspect(Condition = "ENABLE_PROFILER")]
        public static bool EnableNetworkProfiling {
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		    #pragma warning disable 414
		    set { Profiler.Profiler_SetEnableNetworkProfiling(value); }
		    #pragma warning restore 414
	    }
    	
        public static int BitsSent {
		    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		    get { return Profiler.Profiler_GetBitsSent(); }
	    }

	    private static PassThroughPostProcess passThroughPostProcess;
    }
}
