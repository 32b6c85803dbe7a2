using System;
using System.Collections.Generic;
using Ixtarex.Engine.Notifications;


namespace Ixtarex.Engine.Notifications
{
	/// <summary>
	/// Container for handling a set of <see cref="ScheduleConfig" />. 
	/// </summary>
	/// <typeparam name="T"></typeparam>
	public class RuleSet<T> : IDisposable where T : ScheduleConfig {
		/// <summary>
		/// Invoked when a config is modified.
		/// </summary>
		public event RuleSetChangedDelegate Changed;

		/// <summary>
		/// Called when a config is set.
		/// </summary>
		public event ConfigSetDelegate ConfigSet;

		/// <summary>
		/// Called when a config is removed.
		/// </summary>
		public event ConfigRemovedDelegate ConfigRemoved;

		/// <summary>
		/// Called when a config contained has a notable change and requires a refresh
		/// </summary>
		public event ScheduleConfig.PropertyChangedDelegate ConfigPropertyChanged;

		private NotificationKeySet NotificationKeySet;
		private T _DefaultConfig;

		public RuleSet()
		{
			// Created in the constructor and only privately settable, so ScheduleConfigs is set
			// from construction on.
			ScheduleConfigs = new Dictionary<string, T>();
		}

		public virtual void Dispose()
		{}

		
		public void Add(T cfg)
		{
		}

		private void Cfg_PropertyChanged(ScheduleConfig sender, string propName)
		{
		}

		
		public void Set(T cfg)
		{
		}

		
		public void Remove(string key)
		{
		}
		
		/// <summary>
		/// A missing key returns default(T), which is null for a config class, instead of throwing.
		/// A null key throws ArgumentNullException from the dictionary.
		/// </summary>
		public T this[string key] {
			get {
				T cfg;
				ScheduleConfigs.TryGetValue(key, out cfg);
				return cfg;
			}
		}

		/// <summary>
		/// Turn on or off a notification preserving its contents.
		/// </summary>
		/// <param name="key">Key of the config to update <see cref="ScheduleConfig.Key" />.</param>
		/// <param name="enabled">Enabled state to set the config to.</param>
		public virtual void SetEnabled(string key, bool enabled)
		{}

		/// <summary>
		/// The dictionary instance itself is exposed, so callers can read and edit its entries
		/// directly.
		/// </summary>
		public Dictionary<string, T> ScheduleConfigs {
			get;
			private set;
		}

		public virtual T DefaultConfig {
			set {}
		}

		/// <summary>
		/// Delegate to define the signature required by the <see cref="Changed" /> event.
		/// </summary>
		/// <param name="ruleSet">Ruleset that originated the event.</param>
		public delegate void RuleSetChangedDelegate(RuleSet<T> ruleSet);

		/// <summary>
		/// Delegate to define the signature required by the <see cref="ConfigRemoved" /> event.
		/// </summary>
		/// <param name="ruleSet"></param>
		/// <param name="config"></param>
		public delegate void ConfigRemovedDelegate(RuleSet<T> ruleSet, T config);

		/// <summary>
		/// Delegate to define the signature required by the <see cref="ConfigSet" /> event.
		/// </summary>
		/// <param name="ruleSet">Ruleset that originated the event.</param>
		/// <param name="config">Config that set the event.</param>
		public delegate void ConfigSetDelegate(RuleSet<T> ruleSet, T config);
	}

	/// <summary>
	/// Type specialization of <see cref="RuleSet{T}"/> using the default <see cref="ScheduleConfig"/> class.
	/// </summary>
	public class RuleSet : RuleSet<ScheduleConfig> {}
}
