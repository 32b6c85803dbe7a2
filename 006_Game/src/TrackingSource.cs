using System;
using System.Runtime.CompilerServices;

namespace Game
{
	/// <summary>
	/// A mutable struct, so it is copied on assignment: setting a property on a copy leaves the
	/// stored original unchanged.
	/// </summary>
	public struct TrackingSource : IEquatable<TrackingSource>
	{
		private Tracking.IncomeSource from;

		private string crateId;

		private string data;

		private int step;

		public Tracking.IncomeSource From
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.from = value;
			}
		}

		public string CrateId
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.crateId = value;
			}
		}

		public string Data
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.data = value;
			}
		}

		public int Step
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				this.step = value;
			}
		}
	}
}
