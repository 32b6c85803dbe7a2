using System;
using System.Linq;
using Newtonsoft.Json;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// Class that can be customized to account for a specific project notification setup based on message display time,
	/// display state precedence, time out period, localized id and delayed display time.
	/// 	
	/// Should be used in conjugation with <see cref="RuleSet" /> and overriden based on the needs of the project.
	/// </summary>
	public class ScheduleConfig {
		/// <summary>
		/// Event triggered when <see cref="ScheduleConfig" /> value in one of the properties changes.
		/// </summary>
		public event PropertyChangedDelegate PropertyChanged;

		/// <summary>
		/// Delegate to define the signature expected by the <see cref="PropertyChanged" /> event.
		/// </summary>
		/// <param name="sender">ScheduleConfig entry that triggered the event.</param>
		/// <param name="propName">Name of the property that was updated, key is defined in this class and can be set to the one in ScheduleDataTableItem when querying the table.<see cref="ScheduleDataTableItem"/></param>
		public delegate void PropertyChangedDelegate(ScheduleConfig sender, string propName);

		private string _Key;
		private string _Regex;
		private string _MenuRedirection;
		private long _Delay;
		private long _Timeout;
		private string _LocalizedMessageId;
		private SchedulingPlacement _Placement;
		private bool _IsMessageTimeAbsolute;
		private bool _Enabled;

		
		/// <summary>
		/// Goes through the setters, but no handler can be attached during construction, so nothing
		/// is raised here.
		/// </summary>
		public ScheduleConfig(string key, string regex = null) {
			Key = key;
			Regex = regex;
		}

		
		/// <summary>
		/// Always assigns and then raises PropertyChanged, even when the value is unchanged. The
		/// CallerMemberName attribute supplies the calling property's name, for example "Delay".
		/// Copying the handler to a local keeps the null check and the call on the same delegate if
		/// a handler unsubscribes in between.
		/// </summary>
		protected void SetAndNotify<T>(out T variable, T value, [CallerMemberName] string propCallerName = "") {
			variable = value;
			var handler = PropertyChanged;
			if (handler != null) {
				handler(this, propCallerName);
			}
		}

		/// <summary>
		/// Config key,
		/// Should be the hash value obtained from the unique string that defines this notification.
		/// </summary>
		public string Key {
			get { return _Key; }
			// The key can only be set through the constructor, so it cannot change afterwards.
			private set {
				SetAndNotify(out _Key, value);
			}
		}

		/// <summary>
		/// Regex string that defines what method should be triggered when this binding 
		/// requests a menu redirection(behaviour is project dependent).
		/// Must match the context of <see cref="SchedulingPlacement.REGEX" />format <see cref="SchedulingPlacement" />.
		/// </summary>
		public string Regex {
			get { return _Regex; }
			private set {
				SetAndNotify(out _Regex, value);
			}
		}

		/// <summary>
		/// Redirection to use
		/// </summary>
		public string MenuRedirection {
			get { return _MenuRedirection; }
			set { SetAndNotify(out _MenuRedirection, value); }
		}

		/// <summary>
		/// Time in milliseconds to wait before delivering this notification.
		/// </summary>
		public long Delay {
			// Milliseconds.
			get { return _Delay; }
			set { SetAndNotify(out _Delay, value); }
		}

		/// <summary>
		/// Duration in milliseconds before timeout can be activated, or a response is automatically rejected.
		/// </summary>
		public long Timeout {
			// Milliseconds.
			set { SetAndNotify(out _Timeout, value); }
		}

		/// <summary>
		/// LocalizedMessage ID, to be used (if the notification manager as Localization capabilities active).
		/// </summary>
		public string LocalizedMessageId {
			get { return _LocalizedMessageId; }
			set { SetAndNotify(out _LocalizedMessageId, value); }
		}

		/// <summary>
		/// <see cref="SchedulingPlacement" /> to be used when this notification is supposed to be delivered.
		/// </summary>
		public SchedulingPlacement Placement {
			set { SetAndNotify(out _Placement, value); }
		}

		/// <summary>
		/// Flag used to indicate if the message time should be an absolute value or a random number.
		/// </summary>
		public bool IsMessageTimeAbsolute {
			// true means an absolute time and false means a random one.
			set { SetAndNotify(out _IsMessageTimeAbsolute, value); }
		}

		/// <summary>
		/// Flag used to indicate if this notification is active or not.
		/// </summary>
		public bool Enabled {
			get { return _Enabled; }
			set { SetAndNotify(out _Enabled, value); }
		}
	}
}
