/*
 * Describes where a reward came from: an income source plus a crate id, data string and step. Two
 * sources are equal only when all four parts match, and the hash combines the same four. Comparing
 * with a bare income source checks only the From part, so rewards can test their source against
 * constants such as Shop or Roll.
 */
using System;
using System.Runtime.CompilerServices;

namespace Game
{
	public struct TrackingSource : IEquatable<TrackingSource>
	{
		private Tracking.IncomeSource from;

		private string crateId;

		private string data;

		private int step;

		public Tracking.IncomeSource From
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return this.from;
			}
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

		/// <summary>
		/// The income sources the rewards compare their source with (Source == TrackingSource.Shop).
		/// </summary>
		public const Tracking.IncomeSource Shop = Tracking.IncomeSource.Shop;

		public const Tracking.IncomeSource Roll = Tracking.IncomeSource.Roll;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public bool Equals(TrackingSource other)
		{
			// Strings compare by value with ==, so equal crate ids from different instances match,
			// and two nulls match too.
			return this.from == other.from && this.crateId == other.crateId && this.data == other.data && this.step == other.step;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override bool Equals(object obj)
		{
			// Null or any object that isn't a TrackingSource gives false.
			return obj is TrackingSource && this.Equals((TrackingSource)obj);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int GetHashCode()
		{
			return HashCode.Combine(this.from, this.crateId, this.data, this.step);
		}

		public static bool operator ==(TrackingSource a, TrackingSource b)
		{
			return a.Equals(b);
		}

		public static bool operator !=(TrackingSource a, TrackingSource b)
		{
			return !a.Equals(b);
		}

		/// <summary>
		/// A source is the given income source when it comes from it, whatever its crate, data or step.
		/// </summary>
		public static bool operator ==(TrackingSource a, Tracking.IncomeSource b)
		{
			// A source from Shop with any crate id equals TrackingSource.Shop, while two such
			// sources with different crate ids are unequal to each other.
			return a.from == b;
		}

		public static bool operator !=(TrackingSource a, Tracking.IncomeSource b)
		{
			return a.from != b;
		}
	}
}
