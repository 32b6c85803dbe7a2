/*
 * Records the largest managed-heap size seen: each update samples GC.GetTotalMemory and, on a new
 * high, stores it in a static shared by all instances and logs it. The component also holds the
 * current Process handle from creation until it is destroyed.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Logs;
using System.Diagnostics;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Game
{
	public class TemplateLifetimeManagerComponent : Component
	{
		public static int MemoryPeak { get { return TemplateLifetimeManagerComponent.memoryPeak; } }


		#region Component

		protected override void OnCreate()
		{
			this.currentProcess = Process.GetCurrentProcess();
		}

		/// <summary>
		/// Called when the component is destroyed.
		/// </summary>
		protected override void OnDestroy()
		{
			if (this.currentProcess != null)
			{
				this.currentProcess.Dispose();
				this.currentProcess = null;
			}
		}

		private void ProfileLoaded(IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
		{
			this.profileLoaded = true;
		}

		private void OnLoadingScene(object sender, EventArgs e)
		{
		}
		#endregion


		public override void OnUpdate()
		{
			// false skips forcing a collection, so the sample may include garbage not yet
			// collected.
			var sizeAllocated = GC.GetTotalMemory(false);

			if (memoryPeak < sizeAllocated)
			{
				memoryPeak = (int)sizeAllocated;
				this.Log.Debug(string.Format("Memory Peak: {0}", memoryPeak));
			}
		}

		private static int memoryPeak = 0;
		private bool profileLoaded = false;
		private Process currentProcess;
	}
}
