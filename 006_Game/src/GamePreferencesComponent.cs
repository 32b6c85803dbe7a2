using System.Collections.Generic;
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
		/// Every preference below is a bool field, so each starts false until a setter or stored
		/// value changes it.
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

		/// <summary>
		/// Static, so a single map serves every instance of this component.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
		/// <summary>
		/// Each attribute string matches its property name; keep the two matching when renaming a
		/// preference.
		/// </summary>
		[UserPreferenceAttribute(false, "EnableNotifications")]
		public bool EnableNotifications
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		
		[UserPreferenceAttribute(false, "LeaderCombatText")]
		public bool LeaderCombatText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		
		[UserPreferenceAttribute(false, "AlliesCombatText")]
		public bool AlliesCombatText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		
		[UserPreferenceAttribute(false, "EnemiesCombatText")]
		public bool EnemiesCombatText
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		
		[UserPreferenceAttribute(false, "PowerSavingMode")]
		public bool PowerSavingMode
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Named as it stands; it follows the same pattern as the other preferences.
		/// </summary>
		[UserPreferenceAttribute(false, "ShowSomething")]
		public bool ShowSomething
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		
		[UserPreferenceAttribute(false, "LeaderBuffIcon")]
		public bool LeaderBuffIcon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		
		[UserPreferenceAttribute(false, "AlliesBuffIcon")]
		public bool AlliesBuffIcon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		
		[UserPreferenceAttribute(false, "EnemiesBuffIcon")]
		public bool EnemiesBuffIcon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}
		
		[UserPreferenceAttribute(false, "AutoSkipTransitions")]
		public bool AutoSkipTransitions
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[UserPreferenceAttribute(false, "IsAdvancedMobaHudOn")]
		public bool IsAdvancedMobaHudOn
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// The value parameter is an object, so a bool passed here arrives boxed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetUserPreference(string propertyName, object value)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RevertUserPreferences()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SaveUserPreferences()
		{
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
