using System.Collections.Generic;

namespace Game.Tracking
{
	/// <summary>
	/// A tracked condition that sums: Sum counts the increments whose key holds any of the
	/// condition's Values (a condition with no value counts every key).
	/// </summary>
	public class ConditionSum
	{
		public List<string> Values { get; set; } = new List<string>();

		public int Sum { get; set; }

		public void IncrementIfKeyContainsAnyValueSum(string key)
		{
			if (Values.Count == 0 || (key != null && Values.Exists(value => key.Contains(value))))
				Sum++;
		}
	}

	/// <summary>
	/// Keys of the tracked conditions, each named as its field.
	/// </summary>
	public static class ConditionsTrackingKeys
	{
		public static readonly string MinGearScoreDynamicKeyInPass = nameof(MinGearScoreDynamicKeyInPass);

		public static readonly string MinGearScoreDynamicKeyInSession = nameof(MinGearScoreDynamicKeyInSession);
	}
}
