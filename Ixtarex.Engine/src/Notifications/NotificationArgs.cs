using System;

namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// One local notification to schedule: its key, when and what it shows.
	/// </summary>
	public class NotificationArgs
	{
		public string UniqueId;
		public DateTime Date;
		public int delaySeconds;
		public string messageTag;
		public string message;
		public string action;
		public int numberIconBadge;
		public string messageSoundName;

		public NotificationArgs()
		{
		}

		/// <summary>
		/// The notification a rule gives for a key: shown at the date, with the default message or
		/// else the rule's localized message id, tagged with the custom type or else the key.
		/// </summary>
		public NotificationArgs(string key, DateTime date, ScheduleConfig cfg, MessageId messageId, DateTime? displayDate, string defaultMsg, string customType)
		{
			UniqueId = key;
			Date = date;
			delaySeconds = (int)System.Math.Max(0, System.Math.Ceiling((date - DateTime.Now).TotalSeconds));
			messageTag = customType ?? key;
			message = defaultMsg ?? messageId?.Id;
			action = cfg.MenuRedirection;
		}

		public override string ToString()
		{
			return string.Format("{0} in {1}s: {2}", UniqueId, delaySeconds, message);
		}
	}
}
