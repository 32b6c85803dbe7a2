/*
 * Holds boolean user preferences as properties tagged with UserPreferenceAttribute and moves them
 * to and from AppPreferences by reflection. SaveUserPreferences writes each tagged property's
 * current value under the attribute's key. RevertUserPreferences reads each key back, falling back
 * to the attribute's default, and assigns it through the property setter. SetUserPreference sets
 * one property by name. Both loops scan the runtime type's public properties, so a new preference
 * needs only a tagged public bool property with a getter and setter. Changes stay in memory until
 * SaveUserPreferences runs.
 */
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI;
using Ixtarex.Aspects;

namespace Game
{
	[Component("Game Specific/Util/Game User Preferences", true)]
	public class GamePreferencesComponent : UserPreferencesComponent, IFastAccess
	{
		/// <summary>
		/// Each backing field starts false until a setter or RevertUserPreferences assigns it.
		/// </summary>
		private bool enableNotifications;
		
		private bool leaderCombatText;
		
		private bool alliesCombatText;
		
		private bool enemiesCombatText;
		
		private bool powerSavingMode;
		
		private bool showSomething;
		
		private bool leaderBuffIcon;
		
		private bool alliesBuffIcon;
		
		private bool enemiesBuffIcon;
		
		private bool autoSkipTransitions;
		
		private bool isAdvancedMobaHudOn;

		private bool dailyTutorialRepeat;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
		/// <summary>
		/// Save and Revert store the value under this key string, not the property name, so
		/// changing the key leaves any earlier saved value behind and the next revert reads the
		/// default.
		/// </summary>
		[UserPreferenceAttribute(false, "EnableNotifications")]
		public bool EnableNotifications
		{
			get { return enableNotifications; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				enableNotifications = value;
			}
		}
		
		[UserPreferenceAttribute(false, "LeaderCombatText")]
		public bool LeaderCombatText
		{
			get { return leaderCombatText; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				leaderCombatText = value;
			}
		}
		
		[UserPreferenceAttribute(false, "AlliesCombatText")]
		public bool AlliesCombatText
		{
			get { return alliesCombatText; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				alliesCombatText = value;
			}
		}
		
		[UserPreferenceAttribute(false, "EnemiesCombatText")]
		public bool EnemiesCombatText
		{
			get { return enemiesCombatText; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				enemiesCombatText = value;
			}
		}
		
		[UserPreferenceAttribute(false, "PowerSavingMode")]
		public bool PowerSavingMode
		{
			get { return powerSavingMode; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				powerSavingMode = value;
			}
		}

		[UserPreferenceAttribute(false, "ShowSomething")]
		public bool ShowSomething
		{
			get { return showSomething; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				showSomething = value;
			}
		}
		
		[UserPreferenceAttribute(false, "LeaderBuffIcon")]
		public bool LeaderBuffIcon
		{
			get { return leaderBuffIcon; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				leaderBuffIcon = value;
			}
		}
		
		[UserPreferenceAttribute(false, "AlliesBuffIcon")]
		public bool AlliesBuffIcon
		{
			get { return alliesBuffIcon; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				alliesBuffIcon = value;
			}
		}
		
		[UserPreferenceAttribute(false, "EnemiesBuffIcon")]
		public bool EnemiesBuffIcon
		{
			get { return enemiesBuffIcon; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				enemiesBuffIcon = value;
			}
		}
		
		[UserPreferenceAttribute(false, "AutoSkipTransitions")]
		public bool AutoSkipTransitions
		{
			get { return autoSkipTransitions; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				autoSkipTransitions = value;
			}
		}

		[UserPreferenceAttribute(false, "IsAdvancedMobaHudOn")]
		public bool IsAdvancedMobaHudOn
		{
			get { return isAdvancedMobaHudOn; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				isAdvancedMobaHudOn = value;
			}
		}

		/// <summary>
		/// The daily event's tutorial plays again at the next MOBA entry (the game-mode screen clears it
		/// once replayed).
		/// </summary>
		[UserPreferenceAttribute(false, "DailyTutorialRepeat")]
		public bool DailyTutorialRepeat
		{
			get { return dailyTutorialRepeat; }
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				dailyTutorialRepeat = value;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetUserPreference(string propertyName, object value)
		{
			// GetProperty is case-sensitive and finds any public property, tagged or not. An
			// unknown name gives null, and SetValue then throws; SetValue also throws when value
			// is not of the property's type.
			GetType().GetProperty(propertyName).SetValue(this, value);
		}
		
		/// <summary>
		/// Each preference goes back to the value last saved under its key (its default when none
		/// was).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RevertUserPreferences()
		{
			// GetProperties on the runtime type lists public properties, inherited ones included;
			// only those carrying the attribute are assigned, so untagged base-class properties
			// are left alone.
			foreach (PropertyInfo property in GetType().GetProperties())
			{
				UserPreferenceAttribute preference = property.GetCustomAttribute<UserPreferenceAttribute>();
				// Assignment goes through the property setter, so any logic placed there also runs
				// on revert.
				if (preference != null)
					property.SetValue(this, AppPreferences.GetPreference(preference.Key, preference.DefaultValue));
			}
		}
		
		/// <summary>
		/// Keeps each preference under its key, for RevertUserPreferences and the next run.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveUserPreferences()
		{
			// Scans the same property set as RevertUserPreferences, so both use the same keys.
			foreach (PropertyInfo property in GetType().GetProperties())
			{
				UserPreferenceAttribute preference = property.GetCustomAttribute<UserPreferenceAttribute>();
				// The cast to bool requires every tagged property to be bool; any other type
				// throws InvalidCastException here.
				if (preference != null)
					AppPreferences.SetPreference(preference.Key, (bool)property.GetValue(this));
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GamePreferencesComponent()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
