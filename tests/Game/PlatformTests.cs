/*
 * Exercises the game's platform components against the shared engine fixture: storage, graphics
 * settings, preferences, alerts, CRM pop-ups, the info bar, sound, music, localization and the
 * in-game browser. Most tests change some shared state (a storage file, a preference, a CRM
 * section, an event subscription, a static sound group) and put it back in a finally block, so
 * later tests in the collection see the world as it was. Components are taken from the game
 * object, from the world, or built by reflection on the game's assembly and attached with
 * Online.Add. Asynchronous work is driven through Online.Run and awaited with Online.Until.
 * Lifecycle methods such as OnStop and OnStart are called by hand to do what the world's own stop
 * or start would.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.Engine.Tests.Flash;
using Ixtarex.Synchronization;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's own platform components, where the engine's run.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class PlatformTests
    {
        /// <summary>
        /// Shared by every test class in the engine collection, so anything changed through it
        /// outlives a single test.
        /// </summary>
        readonly EngineFixture fixture;

        public PlatformTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // xUnit builds a new instance for each test, so this runs before every test; the
            // returned object is not kept here, and tests call it again where they need the game
            // object.
            GameJoin.Game(fixture);
        }

        [Fact]
        public void TheGamesLocalStorageKeepsWhatIsSetForTheNextRun()
        {
            // When RootPath is null, Path.Combine with an empty string yields the bare file name,
            // resolved against the current directory.
            string file = Path.Combine(fixture.App.RootPath ?? string.Empty, new LocalStorageComponent().FileName);
            // Null means the file did not exist before the test, which tells the finally block to
            // delete it rather than restore its text.
            string kept = File.Exists(file) ? File.ReadAllText(file) : null;
            // A fresh GUID key cannot have been left by an earlier run, so only this test's Set
            // can make the reads return "kept".
            string key = "test-" + Guid.NewGuid().ToString("N");
            try
            {
                var storage = (GameLocalStorageComponent)fixture.World.LocalStorage;
                storage.Set(key, "kept");
                Assert.Equal("kept", (string)storage.Get(key));
                // As the world's stop does.
                storage.OnStop();

                // A new component has none of the first one's memory, so this read can only pass
                // if OnStop wrote the value to the file.
                Assert.Equal("kept", (string)new GameLocalStorageComponent().Get(key));
            }
            finally
            {
                if (kept == null)
                    File.Delete(file);
                else
                    File.WriteAllText(file, kept);
            }
        }

        [Fact]
        public void TheGraphicsSettingsTheUserSavedAreReadBackByTheNextSettings()
        {
            // The preference is read with an empty default and written back in the finally block,
            // so the test leaves it as it found it.
            string kept = AppPreferences.GetPreference("UserPerfomanceProfile", "");
            string file = Path.Combine(TalrolinStream.SavePath, "Settings", "PerformanceProfile.json");
            // Recorded so that cleanup deletes the profile file only if the save created it.
            bool existed = File.Exists(file);
            var settings = new GraphicsSettingsComponent { UserGraphicSettings = new Dictionary<string, object>(), UserExternalSettings = new Dictionary<string, Dictionary<string, object>>() };
            GameObject holder = Online.Add(fixture, "Graphics", settings);
            try
            {
                settings.InputGraphicsSettings(new Dictionary<string, object> { { "CPUPerformanceProfile", "High" }, { "Resolution", 0.5 } });
                settings.SaveUserSettingsToFile();
                Assert.True(File.Exists(file));

                // A second component that shares nothing with the first; it can only get "High"
                // and 0.5 by loading what the first one saved. Assert.Equal comparing 0.5 against
                // the stored object also checks that the resolution comes back as a double.
                var next = new GraphicsSettingsComponent { UserGraphicSettings = new Dictionary<string, object>(), UserSettingsJson = "Settings/User.json" };
                next.LoadUserSettings();
                Assert.Equal("High", next.UserGraphicSettings["CPUPerformanceProfile"]);
                Assert.Equal(0.5, next.UserGraphicSettings["Resolution"]);
            }
            finally
            {
                // Detached before the preference is restored.
                holder.Destroy();
                AppPreferences.SetPreference("UserPerfomanceProfile", kept);
                if (!existed)
                    File.Delete(file);
            }
        }

        /// <summary>
        /// The settings are the game's preferences: a tap on the general tab's notification box
        /// turns its preference; the options saved through the settings bridge are kept under
        /// their keys, and the bridge's revert goes back to them.
        /// </summary>
        [Fact]
        public void TheSettingsOptionsAreTheGamesPreferencesKeptWhenSavedAndRevertedTo()
        {
            // The menu level is loaded through another test class's helper; the finally block
            // destroys it.
            GameObject level = new UserInterface.Tests.UIStartTests(fixture).LoadMenuLevel();
            var preferences = GameJoin.Game(fixture).GetComponent<GamePreferencesComponent>();
            try
            {
                // Frames are run after loading and after pushing the settings menu so that its
                // display tree exists before children are looked up by name.
                fixture.RunFrames(2);
                UserInterface.Managers.RootManager.Instance.MenuStack.Push(typeof(UserInterface.Menus.Setting.Setting));
                fixture.RunFrames(1);
                var tab = (Ixtarex.Engine.UI.Flash.Display.Sprite)UserInterface.Managers.RootManager.Instance.MenuStack.Top.GetChildByName("settingTabGeneral");
                var box = tab.GetChildByName("mc_notificationCheckBox");
                // Taps on the notification box toggle the preference: this tap turns notifications
                // on, and the later one at nearly the same point turns them off.
                UserInterface.Tests.Touches.TapPlaced(fixture, box, 74, 93.0);
                Assert.True(preferences.EnableNotifications);

                var bridge = new UserInterface.Bridges.Setting.SettingBridge();
                // Saving through the bridge stores each option under its own preference key; the
                // check below shows combat text lands under "EnemiesCombatText".
                bridge.Save(new UserInterface.Bridges.Setting.VO.SettingVO { MusicVolume = 1, SFXVolume = 1, IsNotificationsOn = true, IsEnemyCombatTextOn = true });
                Assert.True(AppPreferences.GetPreference("EnemiesCombatText", false));
                UserInterface.Tests.Touches.TapPlaced(fixture, box, 75, 94.0);
                Assert.False(preferences.EnableNotifications);
                // Revert goes back to the last saved options, so notifications come back on even
                // though the tap after the save turned them off.
                bridge.Revert();
                Assert.True(preferences.EnableNotifications);
            }
            finally
            {
                // Saves only the volumes, so every flag left unset is saved with its default
                // value.
                new UserInterface.Bridges.Setting.SettingBridge().Save(new UserInterface.Bridges.Setting.VO.SettingVO { MusicVolume = 1, SFXVolume = 1 });
                level.Destroy();
                fixture.RunFrames(1);
            }
        }

        [Fact]
        public void TheGamesAlertsComponentHandsAMessagesAlertToTheMessagingBesideIt()
        {
            // Another player writes to the player, whose alerts and messaging sit on the game's definition.
            var sender = Online.Add(fixture, "Messaging", new MessagingSessionComponent { Session = Online.OtherPlayer(fixture, "alerting") });
            var alerts = GameJoin.Game(fixture).GetComponent<GameAlertsComponent>();
            // The player's alerts and messaging both live on the game object; the handlers below
            // record alert types and message texts as they arrive.
            var theirs = GameJoin.Game(fixture).GetComponent<GameMessagingSessionComponent>();
            var alerted = new List<Ixtarex.OnlinePlatform.AlertType>();
            var received = new List<string>();
            EventHandler<Ixtarex.OnlinePlatform.Alert> onAlert = (s, alert) => alerted.Add(alert.Type);
            // Each delivery may carry several messages; only their text is kept.
            EventHandler<IEnumerable<Ixtarex.OnlinePlatform.Messaging.MessageData>> onMessages = (s, messages) => received.AddRange(System.Linq.Enumerable.Select(messages, message => message.Message));
            alerts.NewAlert += onAlert;
            theirs.MessageReceived += onMessages;
            try
            {
                // The other player sends "gg" through its inbox transport, addressed to the
                // fixture session's credential.
                Online.Run(fixture, sender.GetComponent<MessagingSessionComponent>().GetTransport(MessagingTransportType.Inbox).SendAsync(Online.Session(fixture).Credential, "gg"));
                Online.Until(fixture, () => received.Count > 0);
                Assert.Equal(new[] { "gg" }, received);
                // Only checked as non-empty, since the test does not fix how many alerts one
                // message raises.
                Assert.NotEmpty(alerted);
            }
            finally
            {
                // The components stay on the shared game object after the test, so both handlers
                // are removed here.
                alerts.NewAlert -= onAlert;
                theirs.MessageReceived -= onMessages;
                sender.Destroy();
            }
        }

        [Fact]
        public void TheGamesPopUpsShowThePopUpOfTheActionACrmPointcutTriggers()
        {
            // The existing "standard" section, or null if there was none, decides whether the
            // finally block restores or removes it.
            JToken standard = fixture.Services.CrmSections.TryGetValue("standard", out JToken kept) ? kept : null;
            // A CRM section whose expiry is set an hour from now, with one points-cut action tied
            // to the "level_up" event.
            fixture.Services.CrmSections["standard"] = new JObject { { "crm", new JObject { { "expiry", DateTime.UtcNow.AddHours(1).ToString("o") },
                { "points_cut_actions", new JArray(new JObject { { "action_id", "level-popup" }, { "text", "Well done" }, { "event", "level_up" } }) } } } };
            var crm = GameJoin.Game(fixture).GetComponent<GameCrmComponent>();
            // The pop-ups type is looked up by name in the game's assembly; passing true makes a
            // missing type throw, so the test fails at once.
            var popups = (PopUpsComponent)Activator.CreateInstance(typeof(GameLocalStorageComponent).Assembly.GetType("Game.GamePopUpsComponent", true));
            int shown = 0;
            popups.PopupShown += (sender, animated) => shown++;
            GameObject holder = Online.Add(fixture, "PopUps", popups);
            try
            {
                // The refresh loads the section set above, so that LevelUp(2) raises the event the
                // action is tied to.
                Online.Run(fixture, () => crm.RefreshAsync());
                crm.LevelUp(2);
                // Waits for exactly one pop-up to be shown.
                Online.Until(fixture, () => shown == 1);
            }
            finally
            {
                holder.Destroy();
                if (standard == null)
                    fixture.Services.CrmSections.Remove("standard");
                else
                    fixture.Services.CrmSections["standard"] = standard;
                // Refreshed again after the section is restored, so the CRM component does not
                // keep the test's action.
                Online.Run(fixture, () => crm.RefreshAsync());
            }
        }

        [Fact]
        public void TheGamesInfoBarAveragesTheFrameRateAndTheDebugToggleTurnsItOffAndOn()
        {
            var bar = fixture.World.Root.GetComponent<InfoBarComponent>(true);
            // Waits until the bar has measured at least one frame rate.
            Online.Until(fixture, () => bar.AverageFPS > 0);
            GameplayComponent.ToggleInfoBar();
            Assert.False(bar.Enabled);
            // Toggled twice, so the bar ends enabled as it started.
            GameplayComponent.ToggleInfoBar();
            Assert.True(bar.Enabled);
        }

        [Fact]
        public void TheGamesSoundManagerStartsTheSoundEngineWithItsMasterGroup()
        {
            // The master group name is static, so it is saved here and restored in the finally
            // block.
            string master = VoxManager.MasterGroupName;
            SoundManagerComponent manager = fixture.World.Audio;
            // The world's audio is the game's own sound manager, checked by type name.
            Assert.Equal("GameSoundManagerComponent", manager.GetType().Name);
            manager.MasterGroupName = "game_sfx_master";
            try
            {
                // As the world's start does.
                manager.OnStart();
                Assert.Equal("game_sfx_master", VoxManager.MasterGroupName);
            }
            finally
            {
                // The manager's name is cleared and the static name set back.
                manager.MasterGroupName = null;
                VoxManager.MasterGroupName = master;
            }
        }

        [Fact]
        public void TheLevelsMusicPlaysTheTrackAskedForAndStopsWhenTheFightIsOver()
        {
            var fight = (Component)Activator.CreateInstance(typeof(GameLocalStorageComponent).Assembly.GetType("Game.FightManagerComponent", true));
            var music = (Component)Activator.CreateInstance(typeof(GameLocalStorageComponent).Assembly.GetType("Game.GameMusicComponent", true));
            // PlayMusic takes an index into this list, so index 1 selects "Music_Fight".
            music.GetType().GetProperty("Musics").SetValue(music, new List<string> { "Music_Menu", "Music_Fight" });
            GameObject level = Online.Add(fixture, "Fight", fight, music);
            GameManager.Sounds sounds = GameManager.Instance.SoundManager;
            try
            {
                GameJoin.Call(music, "PlayMusic", 1);
                Assert.Equal("Music_Fight", sounds.CurrentMusic);
                // Ending the fight stops the music, possibly on a later frame, so the test waits
                // for CurrentMusic to clear.
                GameJoin.Call(fight, "EndFight", null, null);
                Online.Until(fixture, () => sounds.CurrentMusic == null);
                Assert.Null(sounds.CurrentMusic);
            }
            finally
            {
                // Stops anything still playing before the level is destroyed.
                sounds.StopAllMusics(false);
                level.Destroy();
            }
        }

        [Fact]
        public void TheGamesLocalizationGoesBackToTheDefaultLanguageWhenTheProfileLoadsAndItsFormatterWritesTurkishSuffixes()
        {
            // The casts confirm that the world's formatter and localization are the game's own
            // components.
            var formatter = (GameLocalizationFormatterComponent)fixture.World.LocalizationFormatter;
            var localization = (GameLocalizationComponent)fixture.World.Localization;
            // A suffix follows the letter before it: a Turkish one takes it, another drops it.
            var en = new LanguageInfo("en");
            Assert.Equal("Welcome, Ayşı!", formatter.Format(en, new LocId("Menu.Welcome"), new Dictionary<string, object> { { "name", "Ayş{TR_CHAR_I}" } }));
            Assert.Equal("Welcome, Ka!", formatter.Format(en, new LocId("Menu.Welcome"), new Dictionary<string, object> { { "name", "Ka{TR_CHAR_I}" } }));

            // Switching to French first makes the return to "en" after the profile load
            // observable.
            Online.Run(fixture, localization.SetLanguageAsync("fr"));
            Assert.Equal("fr", localization.Language.LanguageCode);
            var profile = GameJoin.Game(fixture).GetComponent<PlayerProfileComponent>();
            // Saved first, so that the load reads back what the profile holds and leaves it as it was.
            Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
            Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));
            // The language changes back after the load, possibly on a later frame, so the test
            // waits for it.
            Online.Until(fixture, () => localization.Language.LanguageCode == "en");
        }

        [Fact]
        public void TheInGameBrowserStartsBehindTheGamesRunningAdsNetworkAndReportsThePagesItOpensAndItsClosing()
        {
            // The holder is built from a JSON description with one BrowserComponent entry; one
            // frame lets it set up.
            GameObject holder = FlashMovies.Create(fixture, "{ \"Name\": \"Browser\", \"Components\": [ { \"$entries\": [ \"BrowserComponent|TypeName\" ] } ] }");
            fixture.RunFrames(1);
            // The game's ads network, set up for the logged-in player, runs: it is taken down and
            // the browser starts.
            var browser = (BrowserComponent)holder.FindComponent(c => c is BrowserComponent);
            // Every browser event is appended in the order it fires, so the final check covers
            // both the events and their order.
            var seen = new List<string>();
            browser.URLOpened += (sender, url) => seen.Add("opened " + url);
            browser.IgbStarted += () => seen.Add("started");
            browser.IgbExited += () => seen.Add("exited");
            browser.NewsRefreshed += unread => seen.Add("news " + unread);

            browser.OpenUrl("https://news.example/today");
            Assert.True(browser.IsInGameBrowserDisplayed);
            browser.QuitIGB();
            browser.RefreshNews();

            Assert.True(browser.IsInGameBrowserInitialized);
            // After the browser has started, the game's ads network reports Stopped.
            Assert.Equal(NetworkState.Stopped, GameJoin.Game(fixture).GetComponent<GameAdsComponent>().NetworkState);
            // Opening a page fires "started" before "opened", quitting fires "exited", and the
            // news refresh reports zero unread items.
            Assert.Equal(new[] { "started", "opened https://news.example/today", "exited", "news 0" }, seen);
            holder.Destroy();
        }
    }
}
