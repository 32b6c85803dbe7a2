/*
 * Gives the crash stack trace its native operations. The constructor's ConstructNative call
 * creates a native trace of the given capacity and owns it. SetEntry fills frames by index, and
 * Ptr and the implicit conversion expose the trace for recording.
 */
using System;
using SysDiag = System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	public partial class CrashlyticsStackTrace : global::System.IDisposable, INativeReference
	{
		/// <summary>
		/// Virtual and called from the constructor, so an override runs before a derived class's
		/// constructor body.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void ConstructNative(int capacity)
		{
			InitSelf(CrashlyticsStackTrace_Construct(capacity));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetEntry(int index, string klass, string method, string file, int line)
		{
			CrashlyticsStackTrace_SetEntry(self, index, klass, method, file, line);
		}

		public int Count { [MethodImpl(MethodImplOptions.NoInlining)] get { return CrashlyticsStackTrace_GetCount(self); } }

		public global::System.IntPtr Ptr { [MethodImpl(MethodImplOptions.NoInlining)] get { return CrashlyticsStackTrace_GetPtr(self); } }

		/// <summary>
		/// A reference to the trace's native frames, as the crash reporter takes it.
		/// </summary>
		public static implicit operator CrashlyticsStackTraceRef(CrashlyticsStackTrace trace)
		{
			return new CrashlyticsStackTraceRef(trace.Ptr);
		}
	}
}
