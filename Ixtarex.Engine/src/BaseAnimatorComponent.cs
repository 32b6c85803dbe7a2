/*
 * Wraps a native animator in statically linked native code ("__Internal"). OnCreate builds the
 * native object, gives it a uid from a shared counter and records the instance under that uid in a
 * static map. Native code reports events back with that uid through two static callbacks, which
 * the static constructor registers once. DispatchEvent finds the instance by uid and raises its
 * handlers, while UnregisterUid drops the map entry. Disposal runs the Dispose2 hook and then
 * CloseHandle, which raises Disposing before it destroys the native object.
 */
namespace Ixtarex.Engine
{
	using System;
	using System.Runtime.InteropServices;
	using System.Runtime.CompilerServices;
	using System.Collections.Generic;
	using System.Collections.Concurrent;
	using Ixtarex.Templates;
	using Ixtarex.Util;
	using Ixtarex.Sequences;
	using Platform = Ixtarex.Util.Platform;
	using Ixtarex.Aspects;

	using MonoTouch;
	#pragma warning disable 108
	partial class BaseAnimatorComponent : IFastAccess
	{
		/// <summary>
		/// Frees the native object at self; only CloseHandle calls it, and it zeroes self
		/// afterwards, so this runs once per handle.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		static extern void BaseAnimatorComponent_Destruct(
			[MarshalAs(UnmanagedType.SysInt)]
			IntPtr self
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		static extern IntPtr BaseAnimatorComponent_Construct(
		);
		/// <summary>
		/// Tells the native object which uid its events should carry back to DispatchEvent.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		static extern void BaseAnimatorComponent_SetUid(
			[MarshalAs(UnmanagedType.SysInt)]
			IntPtr self,
			int uid
		);
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		static extern int BaseAnimatorComponent_GetUid(
			[MarshalAs(UnmanagedType.SysInt)]
			IntPtr self
		);
		/// <summary>
		/// Gives native code the two managed entry points; the delegates must stay reachable for as
		/// long as native code may call them.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		static extern void BaseAnimatorComponent_SetCallbacks(
			UnregisterUidCallback unregisterUid,
			DispatchEventCallback dispatchEvent
		);
		/// <summary>
		/// Receives IntPtr.Zero when UpdateAnimatorBindings is given a null object.
		/// </summary>
		[DllImport("__Internal", CallingConvention = CallingConvention.Cdecl)]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		static extern void BaseAnimatorComponent_UpdateAnimatorBindings_private(
			[MarshalAs(UnmanagedType.SysInt)]
			IntPtr colladaRoot
		);

		/// <summary>
		/// Interlocked.Increment returns the new value, so the first uid handed out is 2, and uids
		/// stay distinct across threads.
		/// </summary>
		static int UidCounter = 1;
		/// <summary>
		/// Uid-to-instance map: OnCreate fills it, DispatchEvent reads it and UnregisterUid empties
		/// it. A ConcurrentDictionary lets these run on different threads without a separate lock.
		/// </summary>
		static ConcurrentDictionary<int, BaseAnimatorComponent> InstanceByUid = new ConcurrentDictionary<int, BaseAnimatorComponent>();
		/// <summary>
		/// Static references to the callback delegates keep them from being garbage-collected while
		/// native code holds pointers to them.
		/// </summary>
		static UnregisterUidCallback UnregisterUidCallbackDelegate;
		static DispatchEventCallback DispatchEventCallbackDelegate;

		/// <summary>
		/// Native code calls this when a uid is retired; TryRemove ignores an unknown uid, so a
		/// repeated call does nothing.
		/// </summary>
		[MonoPInvokeCallback(typeof(UnregisterUidCallback))]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		static void UnregisterUid(
			int uid		)
		{
			BaseAnimatorComponent target;
			InstanceByUid.TryRemove(uid, out target);
		}
		[ScriptableAttribute]
		public event AnimatorEventHandler EventHandlers
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			add
			{
				EventHandlersManaged += value;
			}
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			remove
			{
				EventHandlersManaged -= value;
			}
		}

		/// <summary>
		/// Raised when the animator's clip ends (its "clipEnd" event).
		/// </summary>
		public event Action AnimatorFinishEvent;

		/// <summary>
		/// InputValues returns this same dictionary rather than a copy, so readers see later
		/// SetInput changes.
		/// </summary>
		readonly Dictionary<string, object> inputs = new Dictionary<string, object>();

		/// <summary>
		/// The named inputs of the animator, as SetInput last set them.
		/// </summary>
		[TemplateIgnore(true)]
		public IReadOnlyDictionary<string, object> InputValues
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			get { return inputs; }
		}

		/// <summary>
		/// Sets a named input of the animator (an animation name, a flag), replacing the one set
		/// before under that name.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void SetInput(string name, object value)
		{
			inputs[name] = value;
		}

		/// <summary>
		/// Whether the network supports the animator's playback; false for one that plays only here.
		/// </summary>
		[TemplateIgnore(true)]
		public bool NetworkSupport { get; set; } = true;

		// global EventHandler
		public static event AnimatorEventHandler GlobalEventHandler
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			add
			{
				GlobalEventHandlerManaged += value;
			}
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			remove
			{
				GlobalEventHandlerManaged -= value;
			}
		}

		private AnimatorEventHandler EventHandlersManaged;
		private static AnimatorEventHandler GlobalEventHandlerManaged;
		
		/// <summary>
		/// Raises the instance handlers first, then the global handler. Both receive the animator
		/// as sender and the event's name and elapsed time.
		/// </summary>
		[MonoPInvokeCallback(typeof(DispatchEventCallback))]
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		static void DispatchEvent(
			int uid,
			[MarshalAs(UnmanagedType.LPStr)]
			string eventName,
			Single elapsedTime		)
		{
			// An event whose uid is not in the map, such as one already unregistered, is dropped
			// without raising anything.
			BaseAnimatorComponent target;
			if (!InstanceByUid.TryGetValue(uid, out target)) return;
			// After the constructor runs, the initializer sets Name to the event name and
			// animatedObject to the component's GameObject.
			var args = new AnimatorEventArgs(eventName, elapsedTime) { Name = eventName, animatedObject = target.GameObject };
			// update event handlers 
			if (target.EventHandlersManaged != null)
			{
				target.EventHandlersManaged(target, args);
			}
			// The clip-end event also raises AnimatorFinishEvent, after the instance handlers and
			// before the global one.
			if (eventName == AnimatorEventArgs.ClipEnd)
				target.AnimatorFinishEvent?.Invoke();
			// update global event handler 
			if (GlobalEventHandlerManaged != null)
			{
				GlobalEventHandlerManaged(target, args);
			}
		}
		/// <summary>
		/// Runs once, before the type is first used, so the callbacks are registered before any
		/// instance exists. The assignments inside the call fill the static fields that keep the
		/// delegates alive.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		static BaseAnimatorComponent()
		{
			BaseAnimatorComponent.SetCallbacks(UnregisterUidCallbackDelegate = UnregisterUid, DispatchEventCallbackDelegate = DispatchEvent);
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public BaseAnimatorComponent()
			{ }

		/// <summary>
		/// The native animator, made when the component is created; it is known to native code by
		/// a uid of its own, which its events carry back.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();
			// ConstructNative must run before SetUid, because SetUid passes the handle that
			// ConstructNative sets.
			ConstructNative();
			var uid = System.Threading.Interlocked.Increment(ref UidCounter);
			// The instance is in the map before the native object learns its uid, so an event sent
			// right after SetUid is found.
			InstanceByUid[uid] = this;
			SetUid(uid);
		}

		/// <summary>
		/// The native animator handle that every wrapper passes.
		/// </summary>
		protected IntPtr Handle
		{
			get { return self; }
			set { InitSelf(value); }
		}

		/// <summary>
		/// The native animator object (the handle).
		/// </summary>
		private IntPtr Self
		{
			get { return self; }
		}

		// destruction / life-time
		[TemplateIgnore(true)]
		IntPtr INativeReference.Self { [MethodImplAttribute(MethodImplOptions.NoInlining)] get { return self; } }
		/// <summary>
		/// CloseHandle raises this before the native object is destroyed, while the handle is still
		/// valid.
		/// </summary>
		protected event Action Disposing
		{
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			add { DisposingManaged += value; }
			[MethodImplAttribute(MethodImplOptions.NoInlining)]
			remove { DisposingManaged -= value; }
		}

		/// <summary>
		/// Stores the handle and the autoDestroy flag. While the flag is true, the public Dispose
		/// throws InvalidOperationException and IDisposable.Dispose returns without releasing
		/// anything.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected void InitSelf(IntPtr _self, bool autoDestroy=true)
		{
			self = _self;
			this.autoDestroy = autoDestroy;
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		private void CloseHandle()
		{
			// A zero handle means there is nothing to release, so a second close returns here.
			if(this.self == IntPtr.Zero) return;

			if (DisposingManaged != null)
				DisposingManaged();
			BaseAnimatorComponent.BaseAnimatorComponent_Destruct(self);
			this.self = IntPtr.Zero;
			GC.SuppressFinalize(this);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IDisposable.Dispose()
		{
			if (autoDestroy)
				return;
			this.Dispose(true); GC.SuppressFinalize(this);
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void Dispose()
		{
			if (autoDestroy)
				throw new InvalidOperationException();
			this.Dispose(true); GC.SuppressFinalize(this);
		}

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void Dispose2(bool disposing) {}
		/// <summary>
		/// Overridable so a subclass can create a different native object; this version leaves
		/// autoDestroy at its default of true.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative()
		{
			this.InitSelf(BaseAnimatorComponent_Construct());
		}

		bool disposed;

		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void Dispose(bool disposing)
		{
			// The flag is set before Dispose2 and CloseHandle run, so a reentrant or repeated
			// Dispose returns at once.
			if (this.disposed) return;

			this.disposed = true;

			this.Dispose2(disposing);
			this.CloseHandle();
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public void SetUid(
			int uid		)
		{
			BaseAnimatorComponent_SetUid(
				this.Self,
				uid			);
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static void SetCallbacks(
			UnregisterUidCallback unregisterUid,
			DispatchEventCallback dispatchEvent		)
		{
			BaseAnimatorComponent_SetCallbacks(
				unregisterUid,
				dispatchEvent			);
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		protected static void UpdateAnimatorBindings_private(
			IntPtr colladaRoot		)
		{
			BaseAnimatorComponent_UpdateAnimatorBindings_private(
				colladaRoot			);
		}
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		public static void UpdateAnimatorBindings(
			GameObject colladaRoot		)
		{
			UpdateAnimatorBindings_private((colladaRoot != null ? colladaRoot.Self : IntPtr.Zero));
		}
		[TemplateIgnore(true)]
		IntPtr self;
		Action DisposingManaged;
		bool autoDestroy;

		/// <summary>
		/// Maps a (token, level) pair to the token the switch uses; a pair that is not in the map
		/// leaves the incoming token unchanged.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>();
		/// <summary>
		/// Writes the member that the token names, bypassing the event accessors. An unknown token
		/// is ignored, and a value of the wrong type throws InvalidCastException.
		/// </summary>
		[MethodImplAttribute(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			FastTokenKey key = new FastTokenKey(token, level);
			if(__FastAccessMap.ContainsKey(key) == true)
				token = __FastAccessMap[key];
			switch(token)
			{
				// Ixtarex.Sequences.ScriptableAttribute
				case 0x06000004: this.EventHandlersManaged = (Ixtarex.Engine.AnimatorEventHandler)value; break;
			}
		}

		public delegate void DispatchEventCallback(int uid, string eventName, float elapsedTime);
		public delegate void UnregisterUidCallback(int uid);
	}
	#pragma warning restore 108
}
