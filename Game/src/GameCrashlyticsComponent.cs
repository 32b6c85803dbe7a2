/*
 * Feeds crash reports with custom keys that describe the build, device, session and player
 * profile. OnCreate hooks Crashlytics readiness, starts it, and registers for profile loads on the
 * world root or the game definition. It also applies the profile keys at once if a profile exists,
 * and subscribes to game definition events. Once Crashlytics is ready, the anonymous credential is
 * passed on and a session fetch begins. Profile keys are sent again on each profile load and each
 * definition property change, while a definition Changed event collects currency and item database
 * paths. IFastAccess writes two fields selected by numeric token.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
namespace Game
{
    [KeepInHeadlessMode(false)]
    public partial class GameCrashlyticsComponent : Component, IFastAccess
    {
        private static readonly string kRevisionKey = (BuildDefinitions.kRevisionKey);

        private static readonly string kAnonCredential = "IXTAREX_ANON_CREDENTIAL";

        private static readonly string kDataCenterName = "DataCenterName";

        private static readonly string kCurrentLevelPath = "CurrentLevelPath";

        public static readonly string kCurrentMenu = "CurrentMenu";

        private static readonly string kIsDeveloper = (ProfileState.PropertiesDefinitions.kIsDeveloper);

        private static readonly string kIsPTRU = (ProfileState.PropertiesDefinitions.kIsPTRU);

        private static readonly string kVersionPTRU = (ProfileState.PropertiesDefinitions.kVersionPTRU);

        private static readonly string kCountry = (ProfileState.PropertiesDefinitions.kCountry);

        private static readonly string kFriendCode = (ProfileState.AnalyticsMappings.kFriendCode);

        /// <summary>
        /// Appending "Build" gives a key distinct from the dev-server property itself; its value
        /// comes from DevHelper, not from the profile.
        /// </summary>
        private static readonly string kDevBuild = (ProfileState.PropertiesDefinitions.kIsDevServer + "Build");

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The game's definition, whose changes rewrite the keys.
        /// </summary>
        private Component Defs
        {
            // Looked up again on every access, so subscriptions in OnCreate attach to whichever
            // component the game definition holds at that moment.
            get { return GameApplication.Instance.GameDefinition.GetComponent<GameDefinitionComponent>(true); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();
            // Falls back to the game definition when the component's world has no root.
            GameObject parentRoot = World.Root;
            if (parentRoot == null)
            {
                parentRoot = GameApplication.Instance.GameDefinition;
            }
            // Subscribing before Start means a readiness raised during Start still reaches the
            // handler.
            Crashlytics.Instance.OnReady += Crashlytics_OnStarted;
            Crashlytics.Instance.Start();
            ProfileState.ProfileLoadedEvent.Add(parentRoot, OnProfileLoaded);
            // Sets the profile keys right away when a profile is already present, instead of
            // waiting for the load event.
            PlayerProfileComponent playerProfileComponent = ProfileState.GetPlayerProfileComponent();
            if (playerProfileComponent != null)
            {
                InitProfileVariables(playerProfileComponent);
            }
            // Changed rebuilds the currency and item key path lists, while any property change
            // only sends the profile keys again.
            Defs.Changed += GameDefinition_Changed;
            Defs.PropertyChanged += Defs_PropertyChanged;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Stops the native reporter.
            Crashlytics.Instance.Native_Stop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Crashlytics_OnStarted()
        {
            AnonymousIdentityData anonymousIdentityData = AnonymousIdentity.instance.AnonymousIdentityData;
            // The credential is handed on first, then the session fetch starts.
            OnAnonymousAuthenticationTicket(anonymousIdentityData.AnonCredential);
            TryGetSessionAsync();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitInfos()
        {
            PlayerIdentityData playerIdentityData = PlayerIdentity.instance.PlayerIdentityData;
            AnonymousIdentityData anonymousIdentityData = AnonymousIdentity.instance.AnonymousIdentityData;
            string text = null;
            // text is kept only to test whether an access token exists; the serial number and
            // online account id are set only in that case, so before sign-in only anonymous data
            // is attached.
            if (sessionManager.Token != null && sessionManager.Token.AccessToken != null)
            {
                text = sessionManager.Token.AccessToken.ToString();
            }
            if (text != null)
            {
                Crashlytics.Set("Crashlytics.SerialNumber", Utils.kSerialNumber);
                Crashlytics.Set("onlineAccountId", playerIdentityData.OnlineAccountId);
            }
            Crashlytics.Set(kAnonCredential, anonymousIdentityData.AnonCredential);
            Crashlytics.Set("timestamp", DateTime.UtcNow.ToString());
            Crashlytics.Set("acv", Utils.kAppVersion);
            Crashlytics.Set("adv", GsApplication.BundleVersion);
            Crashlytics.Set("nativeCodeAcv", 0UL);
            Crashlytics.Set("deviceTimezone", (Root.Time.TimeZone / 60).ToString());
            Crashlytics.Set("platform", Utils.kPlatformName);
            Crashlytics.Set("environment", Utils.kServerName);
            Crashlytics.Set("channel", Utils.GetStore().ToString());
            Crashlytics.Set("deviceId", Utils.kDeviceId);
            Crashlytics.Set("language", Utils.kLanguage);
            Crashlytics.Set(kRevisionKey, RevisionControl.Revision);
            Crashlytics.Set(kDataCenterName, (sessionManager.DataCenterName != null) ? sessionManager.DataCenterName : null);
            // Sends null when no legacy level root node exists.
            Crashlytics.Set(kCurrentLevelPath, (Nodes.Game.Game.LegacyLevelRootNode != null) ? Nodes.Game.Game.LegacyLevelRootNode.FullLocator : null);
            // May receive null, in which case no profile keys are written.
            InitProfileVariables(ProfileState.GetPlayerProfileComponent());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitProfileVariables(PlayerProfileComponent playerProfile)
        {
            // A null profile leaves every profile key at its earlier value, so a failed lookup
            // never clears data already sent.
            if (playerProfile != null)
            {
                Crashlytics.Set(kIsDeveloper, playerProfile.IsDeveloper);
                Crashlytics.Set(kIsPTRU, playerProfile.IsPTRU);
                Crashlytics.Set(kVersionPTRU, playerProfile.VersionPTRU);
                Crashlytics.Set(kCountry, playerProfile.Country);
                Crashlytics.Set(kFriendCode, playerProfile.FriendCode);
                Crashlytics.Set(kDevBuild, DevHelper.IsDevBuild);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnProfileLoaded(IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
        {
            // The as cast yields null for a profile that is not a PlayerProfileComponent, which
            // InitProfileVariables then ignores.
            InitProfileVariables(e.Profile as PlayerProfileComponent);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GameDefinition_Changed(object sender, EventArgs e)
        {
            // Null definitions are skipped; each remaining database path is added to its key map.
            foreach (CurrenciesDataDatabaseComponent definition in Level.RootNode.GetDefinitions<CurrenciesDataDatabaseComponent>())
            {
                if (definition != null)
                {
                    currenciesCrashlyticsCustomKeysMap.Add(definition.Path);
                }
            }
            foreach (ItemsDataDatabase definition2 in Level.RootNode.GetDefinitions<ItemsDataDatabase>())
            {
                if (definition2 != null)
                {
                    itemsCrashlyticsCustomKeysMap.Add(definition2.Path);
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Defs_PropertyChanged(Component sender, string propertyName)
        {
            // propertyName is not checked, so every property change on the definition sends all
            // profile keys again.
            InitProfileVariables(ProfileState.GetPlayerProfileComponent());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Tokens other than these two are ignored without any message.
            switch (token)
            {
                case 16676:
                    // value must be a string or null; any other type makes the cast throw
                    // InvalidCastException.
                    managedLevelTokensMap.Set(level, new KeyElementTokenAttribute((string)value));
                    break;
                case 16691:
                    // The unboxing cast requires a boxed int; a long or a string throws
                    // InvalidCastException.
                    revisionToken = (int)value;
                    break;
            }
        }
    }
}
