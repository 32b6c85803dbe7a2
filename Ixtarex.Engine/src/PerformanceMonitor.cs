/*
 * Exposes nine read-only string properties, two private int properties, write-only IntervalMS and
 * Active settings, Start and Stop, and a Level computed from the processor count. The string and
 * int properties are get-only auto-properties, so only the static constructor or an initializer
 * can assign them; the static constructor runs before the first access to any member.
 */
using System.Runtime.CompilerServices;
using System.Threading;

namespace Ixtarex.Engine
{
	public static class PerformanceMonitor
	{
		private static int intervalMs;
		private static CancellationTokenSource cancellationTokenSource;
		private static bool active;

		public static string UserCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string RoomCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string RAM
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string GCRam
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string WorkingSet
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string PrivateMem
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string VirtualMemory
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string CPU
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		public static string TimeSinceApplicationLaunch
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Write-only: there is no getter, so the interval cannot be read back through this
		/// property.
		/// </summary>
		public static int IntervalMS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public static bool Active
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		private static int userCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		private static int roomCount
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// How much the device can draw: 1 (low) up to two processors, 2 (medium) up to four, 3
		/// (high) beyond.
		/// </summary>
		public static int Level
		{
			// ProcessorCount is read on every call and nothing is cached; with 4 processors the
			// first test (4 <= 2) fails and the second passes, giving 2, while 6 fails both and
			// gives 3.
			get { return System.Environment.ProcessorCount <= 2 ? 1 : System.Environment.ProcessorCount <= 4 ? 2 : 3; }
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Start()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Stop()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static PerformanceMonitor()
		{
		}
	}
}
