/*
 * Common base that PoolHelper searches for, reading pre-pool settings through GetValues for a
 * given object.
 */
using System;

namespace Game
{
	[AttributeUsage(AttributeTargets.Property)]
	internal abstract class PrePoolBaseAttribute : Attribute
	{
		internal abstract void GetValues(object obj, out bool gameplay, out int increment, out int max, out bool enforceMaximum);

		protected PrePoolBaseAttribute()
		{
		}
	}
}
