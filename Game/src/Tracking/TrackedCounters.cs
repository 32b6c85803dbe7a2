using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Game.Tracking
{
	/// <summary>
	/// Counters of a tracked condition, kept as JSON for the player's pass and for the session.
	/// </summary>
	public class TrackedCounters
	{
		public TrackedJson InPassJson { get; } = new TrackedJson();

		public TrackedJson InSessionJson { get; } = new TrackedJson();
	}

	/// <summary>
	/// A value kept as JSON: FromJson reads it once into an object of the asked type, and that
	/// object is kept, so its changes stay; Json writes it back.
	/// </summary>
	public class TrackedJson
	{
		private string json;
		private object value;

		public string Json
		{
			get { return value != null ? JsonConvert.SerializeObject(value) : json; }
			set { json = value; this.value = null; }
		}

		public T FromJson<T>() where T : new()
		{
			if (!(value is T))
				value = string.IsNullOrEmpty(json) ? new T() : JsonConvert.DeserializeObject<T>(json);
			return (T)value;
		}
	}

	/// <summary>
	/// Counts kept by the inbox message that gave them, or by their source when no message did.
	/// </summary>
	public class IncrementResults
	{
		public Dictionary<string, int> Counts { get; set; } = new Dictionary<string, int>();

		public void IncrementByMessageIdOrSubsource(string key, int amount)
		{
			int count;
			Counts.TryGetValue(key ?? string.Empty, out count);
			Counts[key ?? string.Empty] = count + amount;
		}
	}

	public static class RangeConditionExtensions
	{
		/// <summary>
		/// Runs the action with each range's value whose key meets the condition with the value
		/// (condition(value, key)), in the ranges' order.
		/// </summary>
		public static void CompareRangeToCondition<T>(this int value, IEnumerable<KeyValuePair<int, T>> ranges, Func<int, int, bool> condition, Action<T> action)
		{
			foreach (KeyValuePair<int, T> range in ranges)
			{
				if (condition(value, range.Key))
					action(range.Value);
			}
		}
	}
}
