/*
 * Shows a label with the average frame rate since the last reset and, optionally, the current
 * level's path, refreshing it at most once a second. OnUpdate starts the average on first use, and
 * ResetAverageFPS restarts the frame count, the clock and the refresh mark together so the average
 * always covers one span.
 */
using Ixtarex.Aspects;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace Ixtarex.Engine
{
	[Component("Global Components/Info Bar", true)]
	public class InfoBarComponent : Component, IFastAccess
	{
		protected int label;

		public List<int> LimitCosts = new List<int>();

		private float lastRefreshTime;

		private bool currentLevelPathDisplayed = true;

		/// <summary>
		/// Frame counter value when averaging started; OnUpdate subtracts it from the current
		/// count.
		/// </summary>
		private int AverageFPSCounterStart;

		private DateTime AverageFPSStartTime;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public float LabelScale
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool DisplayCurrentLevelPath
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				currentLevelPathDisplayed = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public InfoBarComponent()
		{
		}

		public float AverageFPS
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
			private set;
		}

		/// <summary>
		/// The average starts again from this frame.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetAverageFPS()
		{
			AverageFPSCounterStart = GameApplication.Instance.FrameCounter;
			AverageFPSStartTime = DateTime.Now;
			lastRefreshTime = 0;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnDeactivate()
		{
			RemoveLabel();
		}

		/// <summary>
		/// Once a second the label shows the frame rate averaged since the last reset, followed by
		/// the current level's path when it is displayed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
			// An unset start time means no reset has happened yet, so the first update starts the
			// average here.
			if (AverageFPSStartTime == default(DateTime))
				ResetAverageFPS();
			float elapsed = (float)(DateTime.Now - AverageFPSStartTime).TotalSeconds;
			// As lastRefreshTime is at least 0, reaching the division means elapsed is at least 1
			// second, so it never divides by zero; e.g. counter 300 at reset and 420 at 2.0 s
			// gives 120 / 2 = 60.0 FPS.
			if (elapsed - lastRefreshTime < 1f)
				return;
			lastRefreshTime = elapsed;
			AverageFPS = (GameApplication.Instance.FrameCounter - AverageFPSCounterStart) / elapsed;
			// Invariant culture keeps a dot as the decimal separator, as in "59.9 FPS".
			string toDisplay = AverageFPS.ToString("0.0", System.Globalization.CultureInfo.InvariantCulture) + " FPS";
			if (currentLevelPathDisplayed && World.CurrentLevelPath != "")
				toDisplay += " " + World.CurrentLevelPath;
			UpdateLabel(new Color(0, 0, 0, 0.5f), toDisplay);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void UpdateLabel(Color backgroundColor, string toDisplay)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected virtual void RemoveLabel()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
