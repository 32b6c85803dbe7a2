using System;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
	/// <summary>
	/// The player's subscription: its properties by name (a property not yet given is null), whether it was
	/// bought and whether its pop-up was shown; a trigger of the subscription (e.g. its pop-up closed) is
	/// relayed to whoever listens.
	/// </summary>
	public class SubscriptionHelper
	{
		/// <summary>
		/// The subscription's properties by name (e.g. "AllMobaChampions").
		/// </summary>
		public Dictionary<string, bool?> Properties { get; set; } = new Dictionary<string, bool?>();

		public bool IsBought { get; set; }

		public bool IsPopUpShowed { get; set; }

		/// <summary>
		/// Raised by Trigger with its arguments.
		/// </summary>
		public static event Action<string, string, float> Triggered;

		/// <summary>
		/// Runs the action on this subscription.
		/// </summary>
		public void Apply(Action<SubscriptionHelper> action)
		{
			action(this);
		}

		/// <summary>
		/// Gives every property of the subscription that value, so none is left null.
		/// </summary>
		public void SetPropertiesToAllNonNull(bool value)
		{
			foreach (string name in Properties.Keys.ToList())
				Properties[name] = value;
		}

		/// <summary>
		/// Relays a trigger of the subscription: its id, the event's name and its value.
		/// </summary>
		public void Trigger(string id, string eventName, float value)
		{
			Action<string, string, float> handler = Triggered;
			if (handler != null)
				handler(id, eventName, value);
		}
	}
}
