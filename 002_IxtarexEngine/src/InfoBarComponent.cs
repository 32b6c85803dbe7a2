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

		/// <summary>
		/// Created empty, so it is never null after construction.
		/// </summary>
		public List<int> LimitCosts = new List<int>();

		private float lastRefreshTime;

		/// <summary>
		/// The current level path is shown by default.
		/// </summary>
		private bool currentLevelPathDisplayed = true;

		/// <summary>
		/// Together with AverageFPSStartTime, marks the start of the averaging window. The start
		/// time is a wall-clock DateTime, unlike the float lastRefreshTime.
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
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ResetAverageFPS()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnDeactivate()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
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
