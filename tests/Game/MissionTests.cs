using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's meta progression past a start: a mission played to its end, a time-limited
    /// event's goals and milestones, the black market's offers.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class MissionTests
    {
        readonly EngineFixture fixture;
        readonly GameObject game;

        public MissionTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            game = GameJoin.Game(fixture);
        }

        /// <summary>
        /// The loaded mission's fight manager, and its fight's result once it has ended ("VICTORY" for the party's win).
        /// </summary>
        Func<string> FightResult(string mission, out Component fight)
        {
            fight = fixture.World.Root.Children.Single(level => level.Name == mission).Find("Gameplay").Components.First(c => c.GetType().Name == "FightManagerComponent");
            string winner = null;
            EventHandler<EventArgs> over = (sender, e) => winner = e.GetType().GetProperty("FightResult").GetValue(e).ToString();
            var overEvent = fight.GetType().GetEvent("FightOverEvent");
            overEvent.AddEventHandler(fight, Delegate.CreateDelegate(overEvent.EventHandlerType, over, over.GetType().GetMethod("Invoke")));
            return () => winner;
        }

        [Fact]
        public void AMissionPlayedToItsEndGivesTheProfileItsExperienceCurrenciesAndALootRolledFromItsTable()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var storage = profile.Session.GetService<StorageService>();
            string saved = null;
            try { saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)); }
            catch (RequestException) { }
            int level = profile.Level, xp = profile.XP, gold = profile.Gold, hard = profile.GetCurrencyAmount("Hard");
            List<LevelRewardData> told = null;
            PlayerProfileComponent.EndMissionDelegate onEnd = (p, state, rewards, status, speedStone) => told = rewards;
            profile.OnEndMission += onEnd;
            StartMissionResult started = null;
            MissionResult ended = null;
            try
            {
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                profile.Level = 1;
                profile.XP = 0;

                profile.StartMission(LevelType.Story, "scenario1", "mission1", Difficulty.Normal, new List<int> { 0, -1, -1 }, "", 0,
                    r => started = r, MissionRedirection.AVOID_AUTO_REDIRECT);
                Online.Until(fixture, () => started != null);
                profile.EndMission(MissionResult.Status.Success, true, r => ended = r);
                Online.Until(fixture, () => ended != null);

                Assert.Equal(MissionResult.Status.Success, ended.StatusCode);
                Assert.Same(ended.Rewards, told);
                Assert.Equal((2, 50), (profile.Level, profile.XP));
                Assert.Equal(gold + 40, profile.Gold);
                Assert.Contains(profile.GetCurrencyAmount("Hard") - hard, new[] { 3, 5 });
                // The profile's next save keeps the energy the mission's start spent on the game server.
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                Assert.Equal(10, (int)JObject.Parse(Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None))).SelectToken("Energies.Solo.LastUpdatedAmount"));
            }
            finally
            {
                profile.AddEnergy("Solo", 20, default, default, default, null, null);
                profile.OnEndMission -= onEnd;
                profile.Level = level;
                profile.XP = xp;
                profile.Gold = gold;
                profile.AddCurrency("Hard", hard - profile.GetCurrencyAmount("Hard"), default(Tracking.IncomeSource));
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
            }
        }

        /// <summary>
        /// The second mission's fight, loaded by the mission's name as the adventure's start loads it: the party
        /// spawns at the start, the boss and the looping spawner's foe at the fight's start; a dead foe of the
        /// spawner's is followed by another, and the victory rule ends the mission once the boss and the foe are dead.
        /// </summary>
        [Fact]
        public void TheSecondMissionsFightSpawnsThePartyTheBossAndALoopingFoeAndEndsWithThePartysWin()
        {
            Online.Until(fixture, () => GameDatabase.Instance.Heroes.Any(h => h.HeroID == "Knight"));
            try
            {
                fixture.World.LoadLevel("mission2");
                fixture.RunFrames(1);
                Func<string> winner = FightResult("mission2", out Component fight);
                List<CharacterComponent> Side(string name) => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => c.Faction?.GameObject.Name == name && c.Health.Alive).ToList();
                Assert.Equal(new[] { "PlayerKnight", "AIKnight" }, Side("HEROES").Select(c => c.GameObject.Name));
                Assert.Equal(new[] { "AIKnight", "Boss" }, Side("Foes").Select(c => c.GameObject.Name).OrderBy(name => name));

                // The party's knight deals the killing blows.
                GameObject hero = Side("HEROES").Single(c => c.GameObject.Name == "AIKnight").GameObject;
                void Kill(CharacterComponent foe) => foe.Health.ApplyDamage(new Damage { Amount = 100000, Inflictor = hero });
                CharacterComponent first = Side("Foes").Single(c => c.GameObject.Name == "AIKnight"), boss = Side("Foes").Single(c => c.GameObject.Name == "Boss");
                Kill(first);
                Online.Until(fixture, () => Side("Foes").Count == 2);
                CharacterComponent next = Side("Foes").Single(c => c != boss);
                Assert.Equal(new Vector3(8f, 0f, 7f), next.Position);

                Kill(boss);
                Kill(next);
                Online.Until(fixture, () => winner() != null);
                Assert.Equal("VICTORY", winner());
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        /// <summary>
        /// The second mission's fighters take their targets over the level's floor: the boss a knight of the party at the
        /// fight's start (its tree's find-attack-target block), so its enrage table's row applies at its time while the party
        /// still stands; the party's AI knight, in formation behind the player's knight, the boss, which it keeps as the
        /// spawner's foe joins (a path to it over the floor) and hits.
        /// </summary>
        [Fact]
        public void TheSecondMissionsBossAndPartyAIKnightTakeTheirTargetsTheBossEnragesAtItsTimeAndTheKnightHitsIt()
        {
            Online.Until(fixture, () => GameDatabase.Instance.Heroes.Any(h => h.HeroID == "Knight"));
            try
            {
                fixture.World.LoadLevel("mission2");
                fixture.RunFrames(1);
                List<CharacterComponent> characters = fixture.World.Root.GetComponentsInChildren<CharacterComponent>().ToList();
                CharacterComponent boss = characters.Single(c => c.GameObject.Name == "Boss");
                CharacterComponent knight = characters.Single(c => c.GameObject.Name == "AIKnight" && c.Faction.GameObject.Name == "HEROES");
                var added = new List<string>();
                boss.GetComponent<BuffComponent>().OnBuffAdded += (sender, e) => added.Add(e.Buff.Id);
                float health = boss.Health.Amount;
                Online.Until(fixture, () => added.Count > 0);

                Assert.Equal(new[] { "Stun" }, added);
                Assert.Equal("HEROES", boss.GetComponent<BlackBoardComponent>().MainTarget.Faction.GameObject.Name);
                Assert.All(characters.Where(c => c.Faction?.GameObject.Name == "HEROES"), hero => Assert.True(hero.Health.Alive));

                Online.Until(fixture, () => boss.Health.Amount < health);
                Assert.Same(boss, knight.GetComponent<BlackBoardComponent>().MainTarget);
                Assert.True(characters.Single(c => c.GameObject.Name == "PlayerKnight").Health.Alive);
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        /// <summary>
        /// The third mission's encounter: the party spawns in its trigger, so the level's sequence starts its first wave, whose
        /// foe comes out at its spawn point; that foe dead, the fight goes on and the encounter's second wave sends
        /// its own from its point; that one dead, the encounter is completed and the party wins.
        /// </summary>
        [Fact]
        public void TheThirdMissionsEncounterStartsAsThePartyEntersItsTriggerSendsItsSecondWaveOnceTheFirstIsClearedAndIsWonWithIt()
        {
            Online.Until(fixture, () => GameDatabase.Instance.Heroes.Any(h => h.HeroID == "Knight"));
            try
            {
                fixture.World.LoadLevel("mission3");
                Func<string> winner = FightResult("mission3", out Component fight);
                List<CharacterComponent> Foes() => fixture.World.Root.GetComponentsInChildren<CharacterComponent>().Where(c => c.Faction?.GameObject.Name == "Foes" && c.Health.Alive).ToList();
                Online.Until(fixture, () => Foes().Count == 1);
                CharacterComponent first = Foes().Single();
                Assert.Equal(new Vector3(8f, 0f, 7f), first.Position);

                GameObject hero = fixture.World.Root.GetComponentsInChildren<CharacterComponent>().First(c => c.GameObject.Name == "PlayerKnight").GameObject;
                void Kill(CharacterComponent foe) => foe.Health.ApplyDamage(new Damage { Amount = 100000, Inflictor = hero });
                Kill(first);
                Online.Until(fixture, () => Foes().Count == 1 && Foes().Single() != first);
                Assert.Equal(new Vector3(13f, 0f, 6f), Foes().Single().Position);
                Assert.False((bool)fight.GetType().GetProperty("FightOver").GetValue(fight));

                Kill(Foes().Single());
                Online.Until(fixture, () => winner() != null);
                Assert.Equal("VICTORY", winner());
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        /// <summary>
        /// The third mission left to its party: the player's knight wakes the encounter in its trigger, the party's
        /// AI knight walks in after it without starting the encounter again, and the party clears both waves and wins.
        /// </summary>
        [Fact]
        public void TheThirdMissionsEncounterRunsOnceForTheWholePartyAndThePartyLeftToItselfWinsIt()
        {
            Online.Until(fixture, () => GameDatabase.Instance.Heroes.Any(h => h.HeroID == "Knight"));
            try
            {
                fixture.World.LoadLevel("mission3");
                Func<string> winner = FightResult("mission3", out _);
                Online.Until(fixture, () => winner() != null);
                Assert.Equal("VICTORY", winner());
            }
            finally
            {
                fixture.World.LoadLevel(World.FIRST_LEVEL);
            }
        }

        [Fact]
        public void ASpendingEventCountsItsGoalsPointsAndItsReachedMilestoneIsClaimedOnceForItsRewards()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            // The CRM's event of the services' data, started from the program's start.
            string id = "season";
            var events = game.GetComponent<GameTimeLimitedEventsComponent>();
            int hard = profile.GetCurrencyAmount("Hard");
            ClaimedSpendingEventMilestoneRewards early = null, claimed = null, again = null;
            try
            {
                Online.Until(fixture, () => events.IsActiveEvent(id) && profile.GetSpendingEvent(id) != null);
                profile.GetSpendingEvent(id).Reset();

                profile.UpdateActionPoints(PlayerProfileComponent.PointActions.PlayingSoloCampaignMission);
                profile.ClaimSpendingEventMilestoneRewards(id, r => early = r);
                profile.UpdateActionPoints(PlayerProfileComponent.PointActions.PlayingSoloCampaignMission);
                profile.ClaimSpendingEventMilestoneRewards(id, r => claimed = r);
                profile.ClaimSpendingEventMilestoneRewards(id, r => again = r);

                Assert.Equal(20, profile.GetSpendingEvent(id).Amount);
                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, early.Status);
                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, claimed.Status);
                Assert.Equal(hard + 4, profile.GetCurrencyAmount("Hard"));
                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, again.Status);
            }
            finally
            {
                profile.AddCurrency("Hard", hard - profile.GetCurrencyAmount("Hard"), default(Tracking.IncomeSource));
                profile.GetSpendingEvent(id)?.Reset();
            }
        }

        [Fact]
        public void TheBlackMarketOpensWithOffersRolledFromItsTableThatStayWhileTheyLast()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var storage = profile.Session.GetService<StorageService>();
            string saved = null;
            try { saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)); }
            catch (RequestException) { }
            var market = profile.BlackMarket;
            OpenBlackMarketResult opened = null, reopened = null;
            UserInterfaceRequestResponse synced = null;
            try
            {
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                profile.OpenBlackMarket(false, r => opened = r);
                Online.Until(fixture, () => opened != null);
                Online.Run(fixture, () => { profile.ForceRequestSync(r => synced = r); return Task.CompletedTask; });
                Online.Until(fixture, () => synced != null);
                profile.OpenBlackMarket(false, r => reopened = r);
                Online.Until(fixture, () => reopened != null);

                Assert.Equal(BlackMarketRefreshResult.Success, opened.SubResult);
                Assert.Equal(2, profile.BlackMarket.NumSlots);
                Assert.All(profile.BlackMarket.Slots, slot => Assert.Contains((slot.SellPrice, slot.Item.Id, slot.Item.Amount), new[] { (30, "Hard", 10), (60, "Hard", 25) }));
                Assert.Equal(BlackMarketRefreshResult.NotExpiredYet, reopened.SubResult);
            }
            finally
            {
                profile.BlackMarket = market;
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
            }
        }
    }
}
