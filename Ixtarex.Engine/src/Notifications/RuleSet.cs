using System;
using System.Collections.Generic;
using System.Linq;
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
			NotificationKeySet = new NotificationKeySet();
		}

		public virtual void Dispose()
		{}

		
		public void Add(T cfg)
		{
			Set(cfg);
		}

		private void Cfg_PropertyChanged(ScheduleConfig sender, string propName)
		{
			ConfigPropertyChanged?.Invoke(sender, propName);
			Changed?.Invoke(this);
		}

		/// <summary>
		/// A config with the key of one already held replaces it.
		/// </summary>
		public void Set(T cfg)
		{
			T old;
			if (ScheduleConfigs.TryGetValue(cfg.Key, out old))
				old.PropertyChanged -= Cfg_PropertyChanged;
			ScheduleConfigs[cfg.Key] = cfg;
			NotificationKeySet.Add(cfg.Key, cfg.Regex);
			cfg.PropertyChanged += Cfg_PropertyChanged;
			ConfigSet?.Invoke(this, cfg);
			Changed?.Invoke(this);
		}

		
		public void Remove(string key)
		{
			T cfg;
			if (!ScheduleConfigs.TryGetValue(key, out cfg))
				return;
			ScheduleConfigs.Remove(key);
			NotificationKeySet.Remove(key);
			cfg.PropertyChanged -= Cfg_PropertyChanged;
			ConfigRemoved?.Invoke(this, cfg);
			Changed?.Invoke(this);
		}

		/// <summary>
		/// The rule of a key: the config whose key or pattern matches it, else EmptyConfig.
		/// </summary>
		public T MatchingRule(string key)
		{
			var masterKey = NotificationKeySet.Match(key);
			return masterKey == null ? EmptyConfig : ScheduleConfigs[masterKey];
		}

		/// <summary>
		/// Whether a notification has a rule that lets it be shown.
		/// </summary>
		public bool Validate(NotificationArgs args)
		{
			var cfg = MatchingRule(args.UniqueId);
			return cfg != null && !cfg.Equals(EmptyConfig) && cfg.Enabled;
		}

		/// <summary>
		/// The keys of the rules held.
		/// </summary>
		public List<string> keys
		{
			get { return ScheduleConfigs.Keys.ToList(); }
		}

		/// <summary>
		/// The config of keys no rule matches: the default config.
		/// </summary>
		public T EmptyConfig
		{
			get { return _DefaultConfig; }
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
		{
			this[key].Enabled = enabled;
		}

		/// <summary>
		/// The dictionary instance itself is exposed, so callers can read and edit its entries
		/// directly.
		/// </summary>
		public Dictionary<string, T> ScheduleConfigs {
			get;
			private set;
		}

		public virtual T DefaultConfig {
			set { _DefaultConfig = value; }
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
