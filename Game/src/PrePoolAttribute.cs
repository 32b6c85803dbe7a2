/*
 * Fixed pre-pool settings for a property: the constructor stores its arguments and GetValues hands
 * them back unchanged.
 */
using System;

namespace Game
{
	[AttributeUsage(AttributeTargets.Property)]
	internal class PrePoolAttribute : PrePoolBaseAttribute
	{
		/// <summary>
		/// gameplay and enforceMaximum default to false; PoolHelper refines to max instead of
		/// increment when enforceMaximum is true.
		/// </summary>
		public PrePoolAttribute(int increment, int max, bool gameplay = false, bool enforceMaximum = false)
		{
			this.Increment = increment;
			this.Max = max;
			this.Gameplay = gameplay;
			this.EnforceMaximum = enforceMaximum;
		}

		public int Max
		{
			get { return this.max; }
			private set { this.max = value; }
		}

		public int Increment
		{
			get { return this.increment; }
			private set { this.increment = value; }
		}

		public bool Gameplay
		{
			get { return this.gameplay; }
			private set { this.gameplay = value; }
		}

		public bool EnforceMaximum
		{
			get { return this.enforceMaximum; }
			private set { this.enforceMaximum = value; }
		}

		/// <summary>
		/// obj is ignored because every value is fixed at construction.
		/// </summary>
		internal override void GetValues(object obj, out bool gameplay, out int increment, out int max, out bool enforceMaximum)
		{
			gameplay = this.gameplay;
			increment = this.increment;
			max = this.max;
			enforceMaximum = this.enforceMaximum;
		}

		private int max;
		private int increment;
		private bool gameplay;
		private bool enforceMaximum;
	}
}
