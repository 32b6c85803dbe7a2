/*
 * Pre-pool settings whose numbers are read at run time from named members of the object passed to
 * GetValues. ReadValue resolves each name as an instance property first, then a field, public or
 * not; gameplay is either fixed at construction or read from a named member.
 */
using System;
using System.Reflection;

namespace Game
{
	[AttributeUsage(AttributeTargets.Property)]
	internal class PrePoolDynamicAttribute : PrePoolBaseAttribute
	{
		/// <summary>
		/// Fixes Gameplay to the given bool, default false, so no gameplay member is ever read.
		/// </summary>
		public PrePoolDynamicAttribute(string incrementPropertyName, string maxPropertyName, string enforceMaximumPropertyName = null, bool gameplay = false)
		{
			this.IncrementPropertyName = incrementPropertyName;
			this.MaxPropertyName = maxPropertyName;
			this.EnforceMaximumPropertyName = enforceMaximumPropertyName;
			this.Gameplay = gameplay;
		}

		/// <summary>
		/// Leaves Gameplay null, so GetValues reads gameplay from the named member.
		/// </summary>
		public PrePoolDynamicAttribute(string incrementPropertyName, string maxPropertyName, string enforceMaximumPropertyName, string gameplayPropertyName)
		{
			this.IncrementPropertyName = incrementPropertyName;
			this.MaxPropertyName = maxPropertyName;
			this.EnforceMaximumPropertyName = enforceMaximumPropertyName;
			this.GameplayPropertyName = gameplayPropertyName;
		}

		public string MaxPropertyName
		{
			get { return this.maxPropertyName; }
			private set { this.maxPropertyName = value; }
		}

		public string IncrementPropertyName
		{
			get { return this.incrementPropertyName; }
			private set { this.incrementPropertyName = value; }
		}

		public string GameplayPropertyName
		{
			get { return this.gameplayPropertyName; }
			private set { this.gameplayPropertyName = value; }
		}

		public string EnforceMaximumPropertyName
		{
			get { return this.enforceMaximumPropertyName; }
			private set { this.enforceMaximumPropertyName = value; }
		}

		/// <summary>
		/// Null means gameplay comes from GameplayPropertyName.
		/// </summary>
		public bool? Gameplay
		{
			get { return this.gameplay; }
			private set { this.gameplay = value; }
		}

		internal override void GetValues(object obj, out bool gameplay, out int increment, out int max, out bool enforceMaximum)
		{
			increment = PrePoolDynamicAttribute.ReadValue<int>(obj, this.incrementPropertyName);
			max = PrePoolDynamicAttribute.ReadValue<int>(obj, this.maxPropertyName);
			// A null name gives false without any lookup.
			enforceMaximum = this.enforceMaximumPropertyName != null && PrePoolDynamicAttribute.ReadValue<bool>(obj, this.enforceMaximumPropertyName);

			if (this.gameplay.HasValue)
			{
				gameplay = this.gameplay.Value;
			}
			else
			{
				// With neither a fixed value nor a name, gameplay is false.
				gameplay = this.gameplayPropertyName != null && PrePoolDynamicAttribute.ReadValue<bool>(obj, this.gameplayPropertyName);
			}
		}

		private static T ReadValue<T>(object obj, string propertyName)
		{
			var property = obj.GetType().GetProperty(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (property != null)
			{
				// The cast unboxes, so the member's type must be exactly T; a long member read as
				// int throws InvalidCastException.
				return (T)property.GetValue(obj, null);
			}

			var field = obj.GetType().GetField(propertyName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (field != null)
			{
				return (T)field.GetValue(obj);
			}

			// A name matching no member yields 0 or false, so a misspelled increment name silently
			// gives 0.
			return default(T);
		}

		private string maxPropertyName;
		private string incrementPropertyName;
		private string gameplayPropertyName;
		private string enforceMaximumPropertyName;
		private bool? gameplay;
	}
}
