using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine.Notifications;

namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// Generic Class that received intergers updates from plugins and call the notification system with a cumulative update.
	/// </summary>
	public class BadgeManager
	{
		/// <summary>
		/// Delegate definition for the <see cref="TotalChanged" /> events.
		/// </summary>
		/// <param name="sender">
		/// Event origin.
		/// </param>
		/// <param name="Total">
		/// The new value of the badge total.
		/// </param>
		public delegate void TotalChangedDelegate(BadgeManager sender, int Total);

		/// <summary>
		/// Event fired when the cumulative total of badges is changed.
		/// </summary>
		public event TotalChangedDelegate TotalChanged;
		/// <summary>
		/// Counter per key, which makes up the cumulative total.
		/// </summary>
		private Dictionary<string, int> BadgeCounters;
		private int _Total;
		public INotificationSystem System { get; protected set; }
		/// <summary>
		/// Setting Total only stores the value. TotalChanged is not raised from this setter.
		/// </summary>
		public int Total { get { return _Total; } protected set { _Total = value; } }
		public bool Verbose { 
			set {
			}
		}
		private bool isInit;
		
		
		public BadgeManager() {
		}

		
		public BadgeManager(INotificationSystem system) {
		}

		/// <summary>
		/// Used to toggle a flag on or off and update the badge total.
		/// </summary>
		/// <param name="key">Flag name.</param>
		/// <param name="value">Flag that should be set to the <paramref name="key"/>.</param>
		
		public void SetBadgeCounter(string key, bool value) {
		}

		/// <summary>
		/// Used to set the value of a flag and update the badge total.
		/// </summary>
		/// <param name="key">Flag of the value to update.</param>
		/// <param name="value">New value to be set to <paramref name="key"/>.</param>
		
		public void SetBadgeCounter(string key, int value) {
		}

		/// <summary>
		/// Forces an update of the badge total submitting to the <see cref="INotificationSystem" />.
		/// This method should only be called when something inside the plugin responsible for updating the badge changes, 
		/// should never be called directly unless from such plugin.
		/// </summary>
		/// <param name="force">Flag to ignore conditions to make an update on the badge and send an update regardless.</param>
		
		public void UpdateBadgeCount(bool force = false) {
		}
	}
}
