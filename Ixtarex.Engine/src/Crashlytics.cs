/*
 * Wraps a native crash reporter as one shared instance. Managed Start sets the ready flag and
 * raises OnReady, then the obsolete OnStarted, before it returns. LogException either reports at
 * once or queues the report on OnReady until Start has run. A report sets custom string keys,
 * fills a native stack trace, records a custom exception and then disposes the trace. The other
 * members forward to native entry points: instance ones pass the handle self, static ones pass
 * none.
 */
using System;
using SysDiag = System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;

namespace Ixtarex.Engine
{
	public partial class Crashlytics : global::System.IDisposable, INativeReference
	{
		public delegate void OnStartedDelegate();

		/// <summary>
		/// Made by the static constructor; Set and the obsolete statics reach the instance through
		/// this field.
		/// </summary>
		private static Crashlytics _Instance;
		private static OnStartedDelegate _OnStarted;
		private OnStartedDelegate _OnReady;
		/// <summary>
		/// Backs both IsReady and the obsolete Started; once it is true, Start and LogException
		/// skip startup.
		/// </summary>
		private bool _Started;
		private bool IsWaitingForAPI;
		/// <summary>
		/// Native handle that each instance method here passes first to its entry point.
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		private global::System.IntPtr self;
		private global::System.Action _Disposing;
		private bool autoDestroy;
		private bool disposed;
		public static Crashlytics Instance { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Instance; } }

		/// <summary>
		/// Wraps the crash reporter's native instance before the first use of the class; the
		/// wrapper does not own it, so Dispose leaves it alive.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		static Crashlytics()
		{
			_Instance = new Crashlytics();
			_Instance.InitSelf(InstancePtr, false);
		}

		[Obsolete("Use Instance.OnReady instead.")]
		public static event OnStartedDelegate OnStarted { [MethodImpl(MethodImplOptions.NoInlining)] add { _OnStarted = (OnStartedDelegate) Delegate.Combine(_OnStarted, value); } [MethodImpl(MethodImplOptions.NoInlining)] remove { _OnStarted = (OnStartedDelegate) Delegate.Remove(_OnStarted, value); } }
		[Obsolete("Use Instance.IsReady instead.")]
		public static bool Started { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Instance._Started; } }

		/// <summary>
		/// Delegate.Combine keeps duplicates, so a handler added twice runs twice. Handlers added
		/// after readiness are never raised by Start, which then does nothing.
		/// </summary>
		public event OnStartedDelegate OnReady { [MethodImpl(MethodImplOptions.NoInlining)] add { _OnReady = (OnStartedDelegate) Delegate.Combine(_OnReady, value); } [MethodImpl(MethodImplOptions.NoInlining)] remove { _OnReady = (OnStartedDelegate) Delegate.Remove(_OnReady, value); } }

		public bool IsReady { [MethodImpl(MethodImplOptions.NoInlining)] get { return _Started; } [MethodImpl(MethodImplOptions.NoInlining)] private set { _Started = value; } }

		[Obsolete("Use Instance.Start")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void StartAndNotify()
		{
			_Instance.Start();
		}

		/// <summary>
		/// Starts only once. The first call reaches Fabric_OnInitialized_Native, which marks the
		/// instance ready and runs the callbacks before Start returns; no native start call is
		/// made.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Start()
		{
			if (!_Started)
			{
				if (IsWaitingForAPI)
					return;

				Start_Managed();

				IsWaitingForAPI = true;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Start_Managed()
		{
			Fabric_OnInitialized_Native();
		}

		/// <summary>
		/// IsReady is set before the handlers run. A handler that calls LogException therefore logs
		/// directly, and one that calls Start returns at once.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Fabric_OnInitialized_Native()
		{
			IsReady = true;
			if (_OnReady != null)
			{
				_OnReady();
			}
			if (_OnStarted != null)
			{
				_OnStarted();
			}
		}

		/// <summary>
		/// Before readiness the report is captured in a closure on OnReady, and the Start call
		/// below raises it. In either branch the exception is recorded before this method returns.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogException(Exception e)
		{
			if (_Started)
				LogExceptionDirectly(e);
			else
				OnReady += delegate { LogExceptionDirectly(e); };

			Start();
		}

		/// <summary>
		/// The managed stack traces travel in custom keys, so the native trace holds one
		/// placeholder frame. The reason is the exception message followed by a pointer to those
		/// keys.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LogExceptionDirectly(Exception e)
		{
			Crashlytics.SetStringValue(e.GetType().Name, "ExceptionType");
			if (e.StackTrace != null)
				Crashlytics.SetStringValue(e.StackTrace, "Exception_Stack_Trace");
			else
				Crashlytics.SetStringValue("No managed stack trace", "Exception_Stack_Trace");

			if (e.InnerException != null)
			{
				if (e.InnerException.StackTrace != null)
					Crashlytics.SetStringValue(e.InnerException.StackTrace, "InnerException_StackTrace");
				else
					Crashlytics.SetStringValue("No managed stack trace in InnerException", "InnerException_StackTrace");
			}

			var stackTrace = new CrashlyticsStackTrace(1);
			stackTrace.SetEntry(0, "null", "no class information in IL2CPP", "null", 0);
			var reason = string.Format("{0}. Check the managed stack trace for more detalis.", e.Message);
			Crashlytics.RecordCustomException(e.GetType().Name, reason, stackTrace.Ptr);
			// Disposed only after RecordCustomException, since stackTrace.Ptr comes from this
			// native trace and Dispose destroys it.
			stackTrace.Dispose();
		}

		/// <summary>
		/// Records one custom exception per trace text: the target's first, then its inner
		/// exception's. Each native trace holds a header frame with the caller's file and line, a
		/// fixed second frame, and one frame per trace line. The loop stops after a null or
		/// multi-line first text. Example: a 3-line outer trace gives 5 entries and a single
		/// record.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LogParseFailure(Exception parseException, Exception targetException, [CallerMemberName] string method = "", [CallerFilePath] string file = "", [CallerLineNumber] int line = 0)
		{
			var strStackTrace = new [] {
				targetException.StackTrace,
				targetException.InnerException?.StackTrace
			};

			foreach(var temp in strStackTrace) {
				// Splitting on both separators covers either line ending. Blank lines are dropped,
				// so an empty text gives no frames, a capacity of 2, and the loop goes on to the
				// inner trace.
				var managedStackTrace = (temp ?? "null").Split(new[] { Environment.NewLine, "\n" }, StringSplitOptions.RemoveEmptyEntries);

				var stackTrace = new CrashlyticsStackTrace(managedStackTrace.Length + 2);

				var reason = string.Format("{0}. Check the managed stack trace for more detalis. You could also check the logs to see the parsed fields.", parseException.Message);
				stackTrace.SetEntry(0, parseException.GetType().Name, reason, file, line);
				stackTrace.SetEntry(1, "Crashlytics", "LogManagedException", "Crashlytics.cs", 333);
				for (int i = 0; i < managedStackTrace.Length; i++)
					stackTrace.SetEntry(i + 2, managedStackTrace[i], "N/A", "N/A", 0);
				Crashlytics.RecordCustomException(parseException.GetType().Name, reason, stackTrace.Ptr);
				stackTrace.Dispose();

				if (temp == null || temp.Contains (Environment.NewLine) || temp.Contains ("\n"))
					break;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Obsolete("Use Instance.LogException")]
		public static void LogManagedException(Exception e)
		{
			_Instance.LogException(e);
		}

		/// <summary>
		/// Available and Enabled query through self; IsEnabled and IsAvailable use entry points
		/// that take no handle.
		/// </summary>
		public bool Available { [MethodImpl(MethodImplOptions.NoInlining)] get { return Crashlytics_GetAvailable(self); } }

		public static bool IsEnabled { [MethodImpl(MethodImplOptions.NoInlining)] get { return Crashlytics_GetIsEnabled(); } }

		public bool Enabled { [MethodImpl(MethodImplOptions.NoInlining)] get { return Crashlytics_GetEnabled(self); } }

		public static bool IsAvailable { [MethodImpl(MethodImplOptions.NoInlining)] get { return Crashlytics_GetIsAvailable(); } }

		/// <summary>
		/// Native_Start and Native_Stop act through self, while Start_Native and Stop_Native below
		/// take no handle; managed Start calls none of them.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Native_Start()
		{
			Crashlytics_Native_Start(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Native_Stop()
		{
			Crashlytics_Native_Stop(self);
		}

		/// <summary>
		/// Sets a custom key of the crash reports: a boolean, an integer or a float as such, any
		/// other value as its text (null as an empty one).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Set(string key, object value)
		{
			// Only these three exact types escape the text branch. A double such as 0.5, or a
			// long, is sent through SetString, while 0.5f goes through SetFloat.
			if (value is bool)
				Instance.SetBool((bool)value, key);
			else if (value is int)
				Instance.SetInt((int)value, key);
			else if (value is float)
				Instance.SetFloat((float)value, key);
			else
				Instance.SetString(value != null ? value.ToString() : string.Empty, key);
		}

		/// <summary>
		/// The instance setters take the value before the key and add self; SetStringValue and the
		/// other static setters below do the same without a handle.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetString(string str, string key)
		{
			Crashlytics_SetString(self, str, key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetObject(string json, string key)
		{
			Crashlytics_SetObject(self, json, key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetInt(int value, string key)
		{
			Crashlytics_SetInt(self, value, key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetBool(bool value, string key)
		{
			Crashlytics_SetBool(self, value, key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetFloat(float value, string key)
		{
			Crashlytics_SetFloat(self, value, key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogCustomException(string name, string reason, IntPtr CrashlyticsStackTrace_Ptr)
		{
			Crashlytics_LogCustomException(self, name, reason, CrashlyticsStackTrace_Ptr);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void LogMessage(string message)
		{
			Crashlytics_LogMessage(self, message);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Start_Native()
		{
			Crashlytics_Start_Native();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Stop_Native()
		{
			Crashlytics_Stop_Native();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetStringValue(string str, string key)
		{
			Crashlytics_SetStringValue(str, key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetObjectValue(string json, string key)
		{
			Crashlytics_SetObjectValue(json, key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetIntValue(int value, string key)
		{
			Crashlytics_SetIntValue(value, key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetBoolValue(bool value, string key)
		{
			Crashlytics_SetBoolValue(value, key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void SetFloatValue(float value, string key)
		{
			Crashlytics_SetFloatValue(value, key);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void RecordCustomException(string name, string reason, IntPtr CrashlyticsStackTrace_Ptr)
		{
			Crashlytics_RecordCustomException(name, reason, CrashlyticsStackTrace_Ptr);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void LogDebugMessage(string message)
		{
			Crashlytics_LogDebugMessage(message);
		}

		/// <summary>
		/// Read from native code on every access; the static constructor hands it to InitSelf once.
		/// </summary>
		public static IntPtr InstancePtr { [MethodImpl(MethodImplOptions.NoInlining)] get { return Crashlytics_GetInstancePtr(); } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		static partial void Ctor();

		/// <summary>
		/// Private, so instances are made inside the class, as the static constructor does for
		/// _Instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private Crashlytics()
		{
			Ctor();
		}
	}
}
