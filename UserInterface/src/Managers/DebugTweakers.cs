/*
 * Holds debug switches and tuning values for the interface, each switch tagged with DebugAttribute
 * and a category string such as "Menu", "Multiplayer", "Gacha", "User", "Debug", "DeltaDNA" or
 * "Newsfeed". The boolean switches are static write-only properties, so no caller can read a
 * switch back through its property. Each has a private static field with a matching name. The
 * combat text, health bar chip and touch values are instance setters, so they need a DebugTweakers
 * object, unlike the static switches and debug methods. IFastAccess is implemented explicitly,
 * with one static token map shared by every instance.
 */
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.DeltaDNA;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;

using Game;

using UserInterface.Bridges.Social;
using UserInterface.Controls.GenericAlert;




namespace UserInterface.Managers
{
	/// <summary>
	/// Debug switches and tuning values. The DebugAttribute members are static, so they apply
	/// process-wide without an instance.
	/// </summary>
	public class DebugTweakers : Sprite, IFastAccess
	{
		#region Debuggable Properties
		
		/// <summary>
		/// Write-only static switch backed by the matching static field below. It starts false
		/// because static bools default to false.
		/// </summary>
		[DebugAttribute("Multiplayer")]
		public static bool TurnOnDebugMobaMenu
		{
			set
			{
			
			}
		}

		/// <summary>
		/// Shares the "Multiplayer" category string with TurnOnDebugMobaMenu and ShowOpponentName,
		/// so those three are the members tagged with that category.
		/// </summary>
		[DebugAttribute("Multiplayer")]
		public static bool EnableTeamSwitching
		{
			set
			{
			
			}
		}

		[DebugAttribute("Menu")]
		public static bool EnableSocialSentRequests
		{
			set
			{
			
			}
		}

		[DebugAttribute("Menu")]
		public static bool EnablePatronage
		{
			set
			{
			
			}
		}

		[DebugAttribute("Menu")]
		public static bool EnableRoadmap
		{
			set
			{
			
			}
		}

		[DebugAttribute("Menu")]
		public static bool EnableEventBingoTab
		{
			set
			{
			
			}
		}

		[DebugAttribute("Menu")]
		public static bool EnableNearMe
		{
			set
			{
			
			}
		}

		[DebugAttribute("Menu")]
		public static bool EnableSocialGifts
		{
			set
			{
			
			}
		}

		[DebugAttribute("Menu")]
		public static bool ShowStringID
		{
			set
			{
			
			}
		}

		/// <summary>
		/// The only member tagged "Friend"; a typo in a category string would place a switch in a
		/// category of its own.
		/// </summary>
		[DebugAttribute("Friend")]
		public static bool ShowFriendAlias
		{
			set
			{
			
			}
		}

		/// <summary>
		/// "Gacha" is used by this switch alone in the class.
		/// </summary>
		[DebugAttribute("Gacha")]
		public static bool ShowFreeFusion
		{
			set
			{
			
			}
		}

        [DebugAttribute("Menu")]
        public static bool ShowTouchEventTarget
        {
            set
            {

            }
        }

		[DebugAttribute("Menu")]
		public static bool AddCurrencyOnTap
		{
			set
			{
			
			}
		}

		[DebugAttribute("Menu")]
		public static bool DisplayInvalidWSRedirection
		{
			set
			{
			
			}
		}

		[DebugAttribute("Menu")]
		public static bool UseBetaRooms
		{
			set
			{
			
			}
		}

		[DebugAttribute("Multiplayer")]
		public static bool ShowOpponentName
		{
			set
			{
			
			}
		}

		/// <summary>
		/// MusicMute and SFXMute are the only switches whose same-named fields have an explicit
		/// initializer; the rest rely on the default false.
		/// </summary>
		[DebugAttribute("Menu")]
		public static bool MusicMute
		{
			set
			{
			
			}
		}

		[DebugAttribute("Menu")]
		public static bool SFXMute
		{
			set
			{
			
			}
		}
		#endregion

		// CombatText
		public float CombatTextDuration
		{
			set
			{
			
			}
		}

		public float CombatTextDistanceX
		{
			set
			{
			
			}
		}

		public float CombatTextDistanceY
		{
			set
			{
			
			}
		}

		public float CombatTextFallOffDistanceY
		{
			set
			{
			
			}
		}

		public float CombatTextInitialScale
		{
			set
			{
			
			}
		}

		public float CombatTextFinalScale
		{
			set
			{
			
			}
		}

		/// <summary>
		/// Unlike the float and int tuning setters around it, this takes a
		/// Game.CombatTextEasingTypes value, so only that enum's members can be assigned without a
		/// cast.
		/// </summary>
		public Game.CombatTextEasingTypes CombatTextEasing
		{
			set
			{
			
			}
		}

		// HealthBar Animation
		public int HealthBarChipAnimationDuration
		{
			// The chip duration is an int while the threshold below is a float, so fractional
			// durations cannot be passed here.
			set
			{
			
			}
		}
		
		public float HealthBarChipAnimationThreshold
		{
			set
			{
			
			}
		}
		
		// Touch
		public int TapDelay
		{
			set
			{
			
			}
		}
		
		public int TapDistance
		{
			set
			{
			
			}
		}

		public int TapHoldDelay
		{
			set
			{
			
			}
		}
		
		public int TouchDistance
		{
			set
			{
			
			}
		}

		
		#region Private Member Variables

		/// <summary>
		/// Written out explicitly, but false is already the default, so both mutes start off.
		/// </summary>
		private static bool _musicMute = false;
		private static bool _sfxMute = false;

		private static bool _turnOnDebugMobaMenu;

		private static bool _enableTeamSwitching;

		private static bool _enableSocialSentRequests;

		private static bool _enablePatronage;

		private static bool _enableRoadmap;

		private static bool _enableEventBingoTab;

		private static bool _enableNearMe;

		private static bool _enableSocialGifts;

		private static bool _showStringID;

		private static bool _showFriendAlias;

		private static bool _showFreeFusion;

		private static bool _showTouchEventTarget;

		private static bool _addCurrencyOnTap;

		private static bool _displayInvalidWSRedirection;

		private static bool _useBetaRooms;

		private static bool _showOpponentName;

		#endregion

		#region Debug Methods
		#region DeltaDNA Debuggers
		
		/// <summary>
		/// The only public DebugAttribute method. The others are private, so outside code can only
		/// reach them through reflection.
		/// </summary>
		[DebugAttribute("DeltaDNA")]
		public static void DebugEngagement()
		{
			
		}

		/// <summary>
		/// Receives the engagement parameters as a string-keyed map. The values are untyped
		/// objects, so each one must be cast before use.
		/// </summary>
		private static void OnEngagementReceived(Dictionary<string, object> config)
		{
			
		}

		#endregion

		#region CRM Debuggers

		/// <summary>
		/// ShowCrmDebug and ShowDeltaDNADebug sit in different regions but share the "Debug"
		/// category string.
		/// </summary>
		[DebugAttribute("Debug")]
		private static void ShowCrmDebug()
		{
			
		}

		#endregion
		#region User Debuggers

		/// <summary>
		/// The only member tagged "User".
		/// </summary>
		[DebugAttribute("User")]
		private static void DebugUserBirthdate()
		{
			
		}
		
		#endregion

		#region UINavigator Debug


		[DebugAttribute("Debug")]
		private static void ShowDeltaDNADebug()
		{
			
		}
		
		#endregion

		#region Newsfeed Debuggers

		/// <summary>
		/// Paired with DebugNewsfeedPopup under the same "Newsfeed" category string.
		/// </summary>
		[DebugAttribute("Newsfeed")]
		private static void DebugNewsfeed()
		{
			
		}

		[DebugAttribute("Newsfeed")]
		private static void DebugNewsfeedPopup()
		{
			
		}

		#endregion

		#endregion

		#region FastAccessMaps


		/// <summary>
		/// Static and keyed by FastTokenKey with int values, so a single map serves every
		/// DebugTweakers instance rather than one per object.
		/// </summary>
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Implemented explicitly, so SetFastValue can only be called through an IFastAccess
		/// reference, never on a variable typed as DebugTweakers.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		#endregion
	}
}
