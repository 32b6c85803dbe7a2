/*
 * Keeps a registry of live engine resources: InitGlitchResource gives the handle the next id from
 * a static counter, records the call stack when logging is on, and adds the handle to a static
 * set. Release removes it, and AllocatedHandles lists whatever has been registered and not yet
 * released.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
	[DebuggerDisplay("{Description},{StackTraceString}")]
	public struct ResourceHandle
	{
		private static bool logEnabled;

		private string resourceType;
		private StackTrace stackTrace;
		private string stackTraceString;
		private int id;

		private static HashSet<ResourceHandle> handles = new HashSet<ResourceHandle>();
		private static int handleCount;

		public static bool LogEnabled
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set { logEnabled = value; }
		}

		/// <summary>
		/// Registers an engine resource under a new id and gives back the resource to use.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal IntPtr InitGlitchResource(IntPtr resource, bool autoRelease)
		{
			// The counter is raised before use, so ids start at 1; nothing in this struct lowers
			// it, so ids are not reused.
			id = ++handleCount;
			if (logEnabled)
				stackTrace = new StackTrace();
			handles.Add(this);
			return resource;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Release()
		{
			handles.Remove(this);
		}

		public static IEnumerable<ResourceHandle> AllocatedHandles
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return handles; }
		}

		public string Description
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				resourceType = value;
			}
		}
		public StackTrace StackTrace
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				stackTrace = value;
			}
		}
		public String StackTraceString
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				stackTraceString = value;
			}
		}
	}
}
