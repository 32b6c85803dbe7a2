/*
 * Tests that drive the game's player profile, mission flow, gacha, menu loading and match-server
 * tracker, then wait until the event they should cause shows up among what the test services
 * recorded. Most read fixture.Services.Tracked. Its entries of kind "events" carry batches, each
 * with its own "events" array of records that hold a numeric "id" and a "data" object. The Tracked
 * helper flattens that nesting and polls it through Online.Until. Tests put back what they change
 * on the shared PlayerProfileComponent.Instance, the stored game section or the process
 * environment, mostly in finally blocks. The last test reads Services.Collected instead, after
 * pointing the analytics SDK's collect address at the services.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using UserInterface.Managers;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's tracking, on the game's definition joined to the program: its tracker
    /// (GameTrackingComponent) and the analytics SDK the game's parts record events with, both
    /// reaching the services stand-in.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class TrackingTests
    {
        readonly EngineFixture fixture;

        public TrackingTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // xUnit makes a new instance of the class for each test, so the game's definition is
            // joined before every test case.
            GameJoin.Game(fixture);
        }

        [Fact]
        public void ACurrencyThePlayerSpendsReachesTheTrackingServiceAsACurrencySpentEventWithItsFields()
        {
            var profile = PlayerProfileComponent.Instance;
            // Adding and then spending 7 shards leaves the balance where it was. Only the spend of
            // 7 is what the assertion below looks for.
            profile.AddCurrency("HERO_SHARD", 7, Tracking.IncomeSource.Shop);
            profile.AddCurrency("HERO_SHARD", -7, Tracking.IncomeSource.Shop);

            // ToList takes a copy of the recorded entries before the nested SelectMany runs over
            // it. Matching currency_paid 7 skips CurrencySpent events that earlier spends left
            // behind.
            Func<JToken> spent = () => fixture.Services.Tracked.ToList().Where(t => (string)t["kind"] == "events").SelectMany(t => t["events"]).SelectMany(p => p["events"])
                .FirstOrDefault(e => (uint)e["id"] == (uint)Tracking.TrackingEvents.CurrencySpent && (int)e["data"]["currency_paid"] == 7);
            Online.Until(fixture, () => spent() != null);
            Assert.Equal((int)Tracking.Currency.HERO_SHARD, (int)spent()["data"]["currency"]);
            // The event's progress_index is expected to carry the profile's current level.
            Assert.Equal(profile.Level, (int)spent()["data"]["progress_index"]);
        }

        /// <summary>
        /// The first tracked event of that kind whose fields pass the test, once it reached the
        /// tracking service.
        /// </summary>
        JToken Tracked(Tracking.TrackingEvents kind, Func<JToken, bool> test)
        {
            JToken found = null;
            // The assignment inside the condition keeps the match from the last evaluation, so the
            // value returned is the event that ended the wait. Only records whose id equals the
            // kind are handed to test, and test sees their "data" object, not the whole record.
            Online.Until(fixture, () => (found = fixture.Services.Tracked.ToList().Where(t => (string)t["kind"] == "events").SelectMany(t => t["events"]).SelectMany(p => p["events"])
                .FirstOrDefault(e => (uint)e["id"] == (uint)kind && test(e["data"]))) != null);
            return found;
        }

        [Fact]
        public void AMissionStartedAndEndedReachesTheTrackingServiceAsItsTeamEquippedThenAsTheMissionPlayedWithItsResult()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var storage = profile.Session.GetService<StorageService>();
            string saved = null;
            // saved stays null when reading the section raises RequestException. The finally block
            // then writes "{}" in its place.
            try { saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)); }
            catch (RequestException) { }
            // Granting the Knight as a hero reward appends it to profile.Heroes, which is why
            // Last() below picks it as the mission's hero.
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef hero = profile.Heroes.Last();
            try
            {
                // The save comes first so that the section read back next already holds the new
                // hero when its Scenarios entry is overwritten.
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                // The game server starts a mission that the stored story holds unlocked.
                JObject section = JObject.Parse(Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)));
                // One story scenario, scenario1, with mission1 unlocked and no stars, written over
                // whatever Scenarios the stored section held.
                section["Scenarios"] = JObject.Parse("{ 'Story': { 'Scenarios': [ { 'Name': 'scenario1', 'Missions': [ { 'MissionID': 'mission1', 'MissionIsUnlocked': true, 'StarsCount': 0 } ] } ] } }");
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, section.ToString(), null, profile.Session.Credential, CancellationToken.None));
                StartMissionResult started = null;
                // The team list has three slots: the hero's UniqueID, then -1 for each of the two
                // empty slots.
                profile.StartMission(LevelType.Story, "scenario1", "mission1", Difficulty.Normal, new List<int> { hero.UniqueID, -1, -1 }, "", 0,
                    r => started = r, MissionRedirection.AVOID_AUTO_REDIRECT);
                // StartMission reports through the callback, so the test waits for it before
                // ending the mission.
                Online.Until(fixture, () => started != null);
                profile.EndMission(MissionResult.Status.Failed);

                // The TeamEquipped event is picked out by its first champion's level matching the
                // hero's level. Its champion_star01 must then equal the hero's star.
                Assert.Equal(hero.Star, (int)Tracked(Tracking.TrackingEvents.TeamEquipped, e => (int)e["champion_level01"] == hero.Level)["data"]["champion_star01"]);
                Tracked(Tracking.TrackingEvents.SingleMissionPlayed, e => (int)e["result"] == (int)Tracking.Result.Failed);
            }
            finally
            {
                // Cleanup adds 20 Solo energy, drops the rewarded hero and writes back the section
                // saved at the start.
                profile.AddEnergy("Solo", 20, default, default, default, null, null);
                profile.Heroes.Remove(hero);
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
            }
        }

        [Fact]
        public void ThePlayerLevellingUpReachesTheTrackingServiceAsAProgressionToTheNewLevel()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            int level = profile.Level, xp = profile.XP;
            try
            {
                profile.Level = 1;
                profile.XP = 0;
                // From level 1 with 0 XP, 250 XP should end at level 2 with 50 left over. That
                // means 200 XP is spent on the step from 1 to 2.
                profile.AddPlayerXP(250);

                Assert.Equal(2, profile.Level);
                Assert.Equal(50, profile.XP);
                Tracked(Tracking.TrackingEvents.Progression, e => (int)e["progress_index"] == 2);
            }
            finally
            {
                // Level and XP are put back even if an assertion failed, because the profile is
                // shared with the other tests.
                profile.Level = level;
                profile.XP = xp;
            }
        }

        [Fact]
        public void AGachaPullsWinReachesTheTrackingServiceAsACurrencyIncomeFromTheRoll()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            // GameJoin.Game returns the game's definition object, and the gacha component is
            // looked up on it.
            GachaComponent gacha = GameJoin.Game(fixture).GetComponent<GachaComponent>(true);
            // The gachas load with the player's profile: loaded again, as it was saved, when the
            // game joined after the profile had loaded.
            Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
            Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));
            // Waits until the reloaded properties have brought back the gacha_soft definition.
            Online.Until(fixture, () => gacha.GetGacha("gacha_soft") != null);
            int gold = profile.Gold;
            // The roll starts from 100 gold. The old amount is put back after the event is found.
            profile.Gold = 100;

            gacha.StartGacha(profile, "gacha_soft");

            // The hard balance is read after the roll, because the event's hard_currency_balance
            // must match it.
            int hard = profile.GetCurrencyAmount("Hard");
            Tracked(Tracking.TrackingEvents.CurrencyIncomes, e => (int)e["income_source"] == (int)Tracking.IncomeSource.Roll && (int)e["hard_currency_earned"] == 5 && (int)e["hard_currency_balance"] == hard);
            profile.Gold = gold;
            // Takes away the 5 hard currency that the roll's income event reported.
            profile.AddCurrency("Hard", -5, Tracking.IncomeSource.Roll);
        }

        [Fact]
        public void AMenuTheUiRootFocusesReachesTheTrackingServiceAsAScreenVisited()
        {
            string file = GameApplication.FindDataFile("Menu.level");
            GameObject level;
            using (var stream = Ixtarex.Templates.TemplateReader.FileOpenRead(file))
                level = fixture.World.Instantiate(World.ReadTemplate(stream, file), fixture.World.LevelComponents);
            try
            {
                // Two frames give the UI root time to push its first menu.
                fixture.RunFrames(2);
                Assert.IsType<UserInterface.Loading.FirstLoading>(RootManager.Instance.MenuStack.Top);
                Tracked(Tracking.TrackingEvents.VisitScreen, e => (string)e["menu"] == "FirstLoading");
            }
            finally
            {
                level.Destroy();
                // One more frame runs after the level is destroyed, before the next test.
                fixture.RunFrames(1);
            }
        }

        [Fact]
        public void APlayersLevelUpOnTheMatchServerReachesTheClientsTrackerThroughItsRemotePair()
        {
            using (var network = new ServerAndClient(fixture))
            {
                // The server's tracker stands where the client's does, in the server's world.
                GameObject owner = network.ServerWorld.Root, top = null;
                // Rebuilds the client tracker's object path under the server world's Root. Skip(1)
                // drops the path's first segment, whose place the server Root takes.
                foreach (string name in network.ClientWorld.Tracking.GameObject.Path.Split('/').Skip(1))
                {
                    owner = new GameObject(name) { Parent = owner };
                    // top keeps the first object created, so destroying it removes the whole chain
                    // together with the server tracker.
                    top = top ?? owner;
                }
                var server = new GameTrackingComponent();
                owner.AddComponent(server);
                // One frame lets the added tracker start before its handler is called.
                fixture.RunFrames(1);
                try
                {
                    // Calls the server-side handler by name with a level-up from 6 to 7 that
                    // carries 3 hard currency and the FedID "player".
                    GameJoin.Call(server, "OnProgressionEvent_Server", server, new PlayerLevelUpEventArgs { OldLevel = 6, NewLevel = 7, HardCurrReward = 3, FedID = "player" });

                    // The event found on the client side must carry progress_index 7 and the 3
                    // hard currency as hard_currency_earned.
                    Assert.Equal(3, (int)Tracked(Tracking.TrackingEvents.Progression, e => (int)e["progress_index"] == 7)["data"]["hard_currency_earned"]);
                }
                finally
                {
                    top.Destroy();
                    fixture.RunFrames(1);
                }
            }
        }

        [Fact]
        public void AnEventTheGameRecordsWithTheAnalyticsSdkReachesItsCollectService()
        {
            // Points the SDK's collect address at the services' /ddna/collect path. It is cleared
            // again in the finally block.
            Environment.SetEnvironmentVariable("DDNA_COLLECT_URL", fixture.Services.BaseUrl + "/ddna/collect");
            try
            {
                var reward = new CurrencyReward { Id = "HERO_SHARD", Amount = 4 };
                // Giving a CurrencyReward of 4 shards is what the SDK should record as an
                // itemGained event. The next line takes the 4 shards back.
                reward.Give(PlayerProfileComponent.Instance);
                PlayerProfileComponent.Instance.AddCurrency("HERO_SHARD", -4, Tracking.IncomeSource.Shop);

                // Matches on both the event name and amount 4, so events left over from other
                // tests do not count.
                Online.Until(fixture, () => fixture.Services.Collected.ToList().Any(e => (string)e["eventName"] == "itemGained" && (int)e["eventParams"]["amount"] == 4));
            }
            finally
            {
                Environment.SetEnvironmentVariable("DDNA_COLLECT_URL", null);
            }
        }
    }
}
