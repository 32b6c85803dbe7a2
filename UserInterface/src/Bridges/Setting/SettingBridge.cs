using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Game;
using Ixtarex.Engine;
using static Ixtarex.Engine.SocialComponent;


namespace UserInterface.Bridges.Setting
{
	/// <summary>
	/// Links the settings screens to the social, Twitch, preferences, performance and customer-care
	/// components, and forwards social-network conflict events to the UI.
	/// </summary>
	public class SettingBridge : Bridge
	{
		//----------------------------Event delegates---------------------------

		public delegate void SettingsEventDelegate(object sender, object args);

		public delegate void GetCustomerCareMessageEvent(object sender, object args);

		//--------------------------- VARIABLES ---------------------------------

		private CustomSocialComponent _socialComponent;
		private TwitchComponent _twitchComponent;
		private GamePreferencesComponent _settingComponent;
		private Bridges.Setting.VO.SettingVO _settingVo;
		private GameLegacyPerformanceProfileComponent _performanceProfile;
		/// <summary>
		/// Power-saving state at game start. Destroy puts the profile back to this value.
		/// </summary>
		private bool _starterGameWithPowerSavingOn;
		private CustomerCareComponent _customerCareComponent;

		//-------------------------- PUBLIC FUNCTIONS -----------------------------

		public event SettingsEventDelegate SnsConflict;

		/// <summary>
		/// The options are the game definition's preferences.
		/// </summary>
		public SettingBridge()
		{
			_settingComponent = GameApplication.Instance.GameDefinition.GetComponent<GamePreferencesComponent>(true);
		}

		public TwitchComponent TwitchComponent
		{
			get
			{
				return _twitchComponent;
			}
		}

		/// <summary>
		/// Destroys this instance.
		/// </summary>
		public override void Destroy ()
		{
			// Unsubscribe first so no conflict event reaches a bridge that is being torn down.
			_socialComponent.ConflictEvent -= SocialNetworkConflictEventHandler;
			_socialComponent.ConflictResolved -= SocialNetworkConflictResolvedHandler;

			// Undo any power-saving change made through ChangePowerSavingMode, so the profile ends
			// in the same state it started in.
			if (_performanceProfile != null && _starterGameWithPowerSavingOn != _performanceProfile.PowerSaveMode) {

				if (_starterGameWithPowerSavingOn) {
					_performanceProfile.PowerSaveMode = PowerSaveMode.ENABLED;
				} else {
					_performanceProfile.PowerSaveMode = PowerSaveMode.DISABLED;
				}
			}

			// Both unsubscriptions must run before the fields below are set to null.
			TwitchComponent.OnRefreshCustomerCareProfile -= RefreshCustomerCareData;
			CustomerCareComponent.OnReceivedRemoteMessage -= RefreshCustomerCareData;

			_customerCareComponent = null;
			_twitchComponent = null;
			_settingComponent = null;
			_settingVo = null;
		}

		//------------------------- PRIVATE FUNCTIONS -----------------------------
		void SocialNetworkConflictEventHandler (object sender, ConflictEventData e)
		{
			if (SnsConflict != null) {
				SnsConflict (this, e);
			}
		}

		/// <summary>
		/// Resolutions are raised on the same SnsConflict event as conflicts, so handlers must
		/// check whether args is ConflictEventData or ConflictResolution.
		/// </summary>
		void SocialNetworkConflictResolvedHandler (object sender, ConflictResolution e)
		{
            if (SnsConflict != null)
            {
                SnsConflict(this, e);
            }
        }

		//===============================================================================
		// Setting
		//===============================================================================

		/// <summary>
		/// Sets the value.
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="value">Value.</param>
		public void SetValue (string name, object value){
			// The language option is the localization's: the user's choice is kept over the
			// default language, and the menus hear the change and refresh their texts.
			if (value is LanguageInfo language)
				GameApplication.Instance.World.Localization.ForceSetLanguage(language);
			else
				_settingComponent.SetUserPreference(name, value);
		}

		/// <summary>
		/// Save the specified vo.
		/// </summary>
		/// <param name="vo">Vo.</param>
		public void Save(Bridges.Setting.VO.SettingVO vo) {
			// The sound options go to the sound manager's groups, which keep them.
			_settingVo = vo;
			VoxManager.SetGroupVolume(VoxManager.MusicGroupName, vo.MusicVolume);
			VoxManager.SetGroupVolume(VoxManager.MasterGroupName, vo.SFXVolume);
			// The other options are the game's preferences, saved under their keys.
			_settingComponent.LeaderCombatText = vo.IsPlayerCombatTextOn;
			_settingComponent.AlliesCombatText = vo.IsAllyCombatTextOn;
			_settingComponent.EnemiesCombatText = vo.IsEnemyCombatTextOn;
			_settingComponent.LeaderBuffIcon = vo.IsPlayerBuffIconOn;
			_settingComponent.AlliesBuffIcon = vo.IsAllyBuffIconOn;
			_settingComponent.EnemiesBuffIcon = vo.IsEnemyBuffIconOn;
			_settingComponent.PowerSavingMode = vo.IsPowerSavingOn;
			_settingComponent.EnableNotifications = vo.IsNotificationsOn;
			_settingComponent.AutoSkipTransitions = vo.AutoSkipTransitions;
			_settingComponent.IsAdvancedMobaHudOn = vo.IsAdvancedMobaHudOn;
			_settingComponent.SaveUserPreferences();
		}

		//===============================================================================
		// Display
		//===============================================================================

		/// <summary>
		/// Whether the game runs full screen, as its graphics settings say (not while it has none).
		/// </summary>
		public bool IsFullScreen()
		{
			return GameApplication.Instance.GameDefinition.GetComponent<GraphicsSettingsComponent>()?.isFullscreen ?? false;
		}

		/// <summary>
		/// The resolutions the game can run at: the screen's own.
		/// </summary>
		public List<Resolution> GetResolutionList()
		{
			return new List<Resolution> { GetMaxResolutionFullScreen() };
		}

		/// <summary>
		/// The resolution the game runs at: the screen's.
		/// </summary>
		public Resolution GetCurrentResolution()
		{
			return GetMaxResolutionFullScreen();
		}

		public Resolution GetMaxResolutionFullScreen()
		{
			return new Resolution(Ixtarex.Engine.UI.Controls.Drawing.Screen.Width, Ixtarex.Engine.UI.Controls.Drawing.Screen.Height);
		}

		/// <summary>
		/// Revert this instance.
		/// </summary>
		public void Revert() {
			
			_settingComponent.RevertUserPreferences();
		}

		public void ChangePowerSavingMode(bool value)
		{
			// No profile means no change at all.
			if (_performanceProfile != null) {
				if (value)
				{

					_performanceProfile.PowerSaveMode = PowerSaveMode.ENABLED;
				}
				else
				{
					_performanceProfile.PowerSaveMode = PowerSaveMode.DISABLED;
				}
			}
		}


		public void ChangeNotificationOption(bool value){			
			
			_settingComponent.EnableNotifications = value;
		}


		//=====================================================================================
		// SOCIAL NETWORK
		//=====================================================================================
		public void SetAccessToken (Sns sns, string accessToken)
		{
			_socialComponent.SetAccessToken (sns, accessToken); // set access token manually - needed for google
		}

		private async Task Init (CancellationToken ct)
		{
		}
                           


		/// <summary>
		/// Async void: the caller cannot await this or catch its exceptions. The callback runs
		/// after the await, and with a null callback the result is dropped.
		/// </summary>
		public async void Login(Sns sns, Action<SnsResult> callback)
		{
			// The method is given by name as a string, so the compiler will not catch a rename.
			var status = await EngineHelper.ExecuteComponentMethodAsync(component: _socialComponent, methodName: "TriggerLogin", parameters: sns);

			if (callback != null)
			{
				callback(SnsResult.Create(status));
			}
		}


		 public async void Logout(Sns sns, Action<SnsResult> callback)
        {
            var status = await EngineHelper.ExecuteComponentMethodAsync(component: _socialComponent, methodName: "TriggerLogout", parameters: sns);

            if (callback != null)
            {
                callback(SnsResult.Create(status));
            }
        }

		public async void TriggerAutoLogin(Sns sns, Action<SnsResult> callback)
		{
			var status = await EngineHelper.ExecuteComponentMethodAsync(component: _socialComponent, methodName: "TriggerAutoLogin", parameters: sns);

			if (callback != null)
			{
				callback(SnsResult.Create(status));
			}
		}

        /// <summary>
        /// Unlike the login calls this runs synchronously, and the callback gets the profile
        /// directly.
        /// </summary>
        public void GetConflictingProfile(string conflictingFedId, Action<GameSocialComponent.ProfileInfoResponse> callback)
		{
			var profile = _socialComponent.GetProfileInfo(conflictingFedId);
			
			if (callback != null)
			{
				callback(profile);
			}
		}


		private void ParseMessage()
		{
			
		}

		// ------------------------- CUSTOMER CARE -------------------------
		List<CustomerCareIssueVO> _customerCareIssueList;
		public List<CustomerCareIssueVO> CustomerCareIssueList
		{
			set
			{
				_customerCareIssueList = value;
			}
		}

		/// <summary>
		/// Updates the customer care messages list.
		/// </summary>
		public void UpdateCustomerCareMessages()
		{
		}

		private void RefreshCustomerCareData(object sender, CustomerCareArgs e)
		{
			UpdateCustomerCareMessages();
		}




		private void DebugBuildSetting()
		{
		}


	}
}
