/*
 * Markers for profiling. Calls to the three Conditional methods are removed at compile time unless
 * ENABLE_PROFILER is defined where they are called. The static delegate fields hold callbacks that
 * callers can set and read.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace Ixtarex.Sequences
{
	public class Profiler
	{
		/// <summary>
		/// When no name is passed, CallerMemberName fills eventName with the name of the calling
		/// member.
		/// </summary>
		[Conditional("ENABLE_PROFILER")]
		public static void PushEvent([CallerMemberName]string eventName = null)
		{
		}

		[Conditional("ENABLE_PROFILER")]
		public static void PushEvent(IntPtr nativeString)
		{
		}

		[Conditional("ENABLE_PROFILER")]
		public static void PopEvent()
		{
		}
		
		public static CreateNativeStringCallback CreateNativeStringCallback;
		
		public static PushEventManagedStringCallback PushEventManagedStringCallback;
		
		public static PushEventNativeStringCallback PushEventNativeStringCallback;
		
		public static PopEventCallback PopEventCallback;
	}
}
