/*
 * Drives the game's meta systems on the single PlayerProfileComponent and on components of the
 * game object GameJoin.Game returns, against the fixture's online services. Tests that touch the
 * server read the stored game section with getPlistV2 first and write it, or "{}", back in
 * finally. A RequestException on that read leaves nothing saved. Local tests keep gold,
 * currencies, heroes, leaderboard sections and achievements and put them back. Boards swaps in
 * empty leaderboard dictionaries and loads the menu level, so a test reads exactly what its action
 * counted. Online.Run and Online.Until wait for asynchronous answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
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
    /// The game's meta progression and economy, on the game's definition joined to the
    /// program: the store, ads, the shop and gacha, achievements, missions, events and the inbox.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class MetaTests
    {
        /// <summary>
        /// Imported from the running process itself ("__Internal"). The store test hands it the
        /// JSON catalogue before refreshing the store.
        /// </summary>
        [DllImport("__Internal")] static extern void EngineStub_SetStoreCatalogue(string json);

        readonly EngineFixture fixture;
        /// <summary>
        /// The game object from GameJoin.Game, on which the tests look up their components.
        /// </summary>
        readonly GameObject game;

        public MetaTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            game = GameJoin.Game(fixture);
        }

        [Fact]
        public void ARealMoneyPurchaseThroughTheGameStoreIsNotGrantedWhileTheStoreAnswersUnpaid()
        {
            // The catalogue has one item, "gems_100", at 0.99 EUR, plus empty global data, local
            // items and promo.
            EngineStub_SetStoreCatalogue(new JObject { { "global_data", new JObject() }, { "local_items", new JArray() }, { "promo", new JObject() },
                { "items", new JArray(new JObject { { "id", "gems_100" }, { "name", "gems_100" },
                    { "pricing", new JObject { { "currency_code", "EUR" }, { "current", new JObject { { "price", 0.99f }, { "display_price", "0.99 €" } } } } } }) } }.ToString());
            var store = game.GetComponent<IapStoreComponent>(true);
            var completed = new List<IapStoreComponent.PurchaseCompletedArgs>();
            store.PurchaseCompleted += (sender, e) => completed.Add(e);
            store.Refresh();

            // BuyItem is reached by reflection, picking the (string, CancellationToken) overload
            // explicitly.
            var buy = (Task<ShopItem.BuyResult>)store.GetType().GetMethod("BuyItem", new[] { typeof(string), typeof(CancellationToken) })
                .Invoke(store, new object[] { "gems_100", CancellationToken.None });

            // With the store answering unpaid, the purchase resolves to Unknown and
            // PurchaseCompleted never fires.
            Assert.Equal(ShopItem.BuyResult.Unknown, Online.Run(fixture, buy));
            Assert.Empty(completed);
        }

        [Fact]
        public void NoAdIsShownAndNoAdRewardIsGivenWhenTheAdsServiceHasNone()
        {
            var ads = game.GetComponent<GameAdsComponent>(true);
            var rewards = new List<string>();
            ads.OnAdsRewardReceived += (sender, location) => rewards.Add(location);
            GameAdsComponent.AdsRequestResponse response = null;

            // The callback is awaited, then checked: no ad is available, the status is an error,
            // no reward event came, and no rewarded location is recorded.
            PlayerProfileComponent.Instance.ShowInterstitial("Reward_Chest", r => response = r);
            Online.Until(fixture, () => response != null);

            Assert.Equal(GameAdsComponent.AdState.NotAvailable, response.AdState);
            Assert.Equal(GameAdsComponent.AdRequestStatus.Error, response.SubStatus);
            Assert.Empty(rewards);
            Assert.Null(ads.IncentivizedGotRewardForLocation);
        }
        [Fact]
        public void AMissionStartSpendsItsEnergyOnTheGameServerAndIsRefusedWhenTheEnergyIsShort()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var storage = profile.Session.GetService<StorageService>();
            string saved = null;
            // Kept to restore in finally. If no section exists, the exception is swallowed and
            // finally writes "{}" instead.
            try { saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)); }
            catch (RequestException) { }
            StartMissionResult started = null, refused = null;
            try
            {
                // A new player: nothing stored yet, as the client saves none before its tutorial ends.
                Online.Run(fixture, storage.removePlistEntry(Profile.GameSectionName, null, profile.Session.Credential, CancellationToken.None));

                // Both calls use the same story mission and arguments, and each answer is awaited
                // before going on.
                profile.StartMission(LevelType.Story, "scenario1", "mission1", Difficulty.Normal, new List<int> { 0, -1, -1 }, "", 0,
                    r => started = r, MissionRedirection.AVOID_AUTO_REDIRECT);
                Online.Until(fixture, () => started != null);
                profile.StartMission(LevelType.Story, "scenario1", "mission1", Difficulty.Normal, new List<int> { 0, -1, -1 }, "", 0,
                    r => refused = r, MissionRedirection.AVOID_AUTO_REDIRECT);
                Online.Until(fixture, () => refused != null);

                Assert.Equal("mission1", started.strMission);
                Assert.False(started.ServerError);
                // The second start comes back as a server error with no mission name.
                Assert.True(refused.ServerError);
                Assert.Null(refused.strMission);
                // The stored solo energy, read back from the server, is 10 after the single
                // accepted start.
                Assert.Equal(10, (int)JObject.Parse(Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None))).SelectToken("Energies.Solo.LastUpdatedAmount"));
            }
            finally
            {
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
            }
        }

        [Fact]
        public void AShopItemIsBoughtWithSoftCurrencyOnTheGameServerAndRefusedWhenTheCurrencyIsShort()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var storage = profile.Session.GetService<StorageService>();
            string saved = null;
            try { saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)); }
            catch (RequestException) { }
            int gold = profile.Gold;
            var heroes = profile.Heroes.ToList();
            BuyItemUserInterfaceRequestResponse bought = null, refused = null;
            UserInterfaceRequestResponse synced = null;
            try
            {
                // Gold is set to 150 and saved first, so the server holds that amount when the
                // purchase is checked.
                profile.Gold = 150;
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));

                profile.BuyItem("shop_hero_archer", r => bought = r, false);
                Online.Until(fixture, () => bought != null);
                // ForceRequestSync runs inside Online.Run through a completed task, and its
                // callback is then waited for separately.
                Online.Run(fixture, () => { profile.ForceRequestSync(r => synced = r); return Task.CompletedTask; });
                Online.Until(fixture, () => synced != null);
                profile.BuyItem("shop_hero_archer", r => refused = r, false);
                Online.Until(fixture, () => refused != null);

                Assert.True(bought.ServerOutdated);
                // 150 gold drops to 50: the archer costs 100, so the second buy, with only 50
                // left, is refused.
                Assert.Equal(50, profile.Gold);
                // The sync's load may add the servant ("demon") too, when the profile had no heroes yet.
                HeroDef hero = Assert.Single(profile.Heroes, h => !heroes.Exists(old => old.UniqueID == h.UniqueID) && h.HeroID == "Archer");
                // The new hero's UniqueID is greater than every existing hero's.
                Assert.All(heroes, h => Assert.True(h.UniqueID < hero.UniqueID));
                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, refused.Status);
            }
            finally
            {
                // Heroes, gold and the stored section are put back even if an assertion failed.
                profile.Heroes.Clear();
                profile.Heroes.AddRange(heroes);
                profile.Gold = gold;
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
            }
        }

        [Fact]
        public void AGachaPullIsPaidRolledFromItsLootTableAndGivenThenRefusedWhenTheCurrencyIsShort()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            GachaComponent gacha = game.GetComponent<GachaComponent>(true);
            // The gacha definitions arrive asynchronously; "gacha_soft" must exist before pulling.
            Online.Until(fixture, () => gacha.GetGacha("gacha_soft") != null);
            int gold = profile.Gold, hard = profile.GetCurrencyAmount("Hard");
            profile.Gold = 150;

            gacha.StartGacha(profile, "gacha_soft");
            // Two synchronous pulls. Gold goes from 150 to 50 over both, so one pull is paid for,
            // and the Hard currency rises by 5 from its loot.
            gacha.StartGacha(profile, "gacha_soft");

            Assert.Equal(50, profile.Gold);
            Assert.Equal(hard + 5, profile.GetCurrencyAmount("Hard"));
            profile.Gold = gold;
            // Gold and the 5 Hard currency are put back here, not in a finally block.
            profile.AddCurrency("Hard", -5, default(Tracking.IncomeSource));
        }

        /// <summary>
        /// The game's leaderboards, running in the menu level, over the profile's own leaderboard
        /// section, its values emptied: its values by board.
        /// </summary>
        (Dictionary<string, int>, LeaderboardsComponent, GameObject) Boards(PlayerProfileComponent profile)
        {
            // The fresh dictionary becomes the section's Leaderboards and is also returned. Every
            // value the game writes to a board afterwards is visible to the caller.
            var values = new Dictionary<string, int>();
            (profile.LeaderboardSection.Leaderboards, profile.LeaderboardSection.DirtyFlag) = (values, new Dictionary<string, bool>());
            GameObject level = new UserInterface.Tests.UIStartTests(fixture).LoadMenuLevel();
            // The LeaderboardsComponent is taken from the loaded menu level, which the caller
            // destroys.
            return (values, level.GetComponent<LeaderboardsComponent>(true), level);
        }

        [Fact]
        public void AGachaPullThatRollsAChampionGivesTheHeroAndCountsItOnTheSummonBoardAndAchievementAndAtOnceOnTheHeroStarBoard()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            GachaComponent gacha = game.GetComponent<GachaComponent>(true);
            // The original section object, its dictionaries and gold are kept. Boards replaces the
            // dictionaries inside that same section, so both are restored in finally.
            var (heroes, section, gold) = (profile.Heroes.ToList(), profile.LeaderboardSection, profile.Gold);
            var scores = (section.Leaderboards, section.DirtyFlag);
            var (values, boards, boardObject) = Boards(profile);
            try
            {
                // Waits for the hero gacha and all 4 boards before a frame runs and the pull is
                // made with 100 gold.
                Online.Until(fixture, () => gacha.GetGacha("gacha_hero") != null && boards.Leaderboards.Count == 4);
                fixture.RunFrames(1);
                profile.Gold = 100;

                gacha.StartGacha(profile, "gacha_hero");

                Assert.Equal(("Archer", heroes.Count + 1), (profile.Heroes.Last().HeroID, profile.Heroes.Count));
                // Summon counts one pull. HeroStar, starting from an empty dictionary, holds the
                // whole new hero count: with 3 heroes before the pull it reads 4.
                Assert.Equal((1, heroes.Count + 1), (values["Summon"], values["HeroStar"]));
                // The pull also completes the summon-hero achievement.
                Assert.True(profile.GetMainAchievement(game.GetComponent<AchievementComponent>(true).achievementsMap["achievement_summon_hero"]).Completed);
            }
            finally
            {
                profile.ResetAchievements(AchievementType.Achievement);
                boardObject.Destroy();
                profile.Heroes.Clear();
                profile.Heroes.AddRange(heroes);
                (profile.LeaderboardSection, profile.Gold) = (section, gold);
                (section.Leaderboards, section.DirtyFlag) = scores;
            }
        }

        [Fact]
        public void AHeroEvolvedWithAnotherAsItsMaterialCountsAtOnceOnTheHeroStarBoard()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var (heroes, section, gold) = (profile.Heroes.ToList(), profile.LeaderboardSection, profile.Gold);
            var scores = (section.Leaderboards, section.DirtyFlag);
            var (values, boards, boardObject) = Boards(profile);
            try
            {
                Online.Until(fixture, () => boards.Leaderboards.Count == 4);
                fixture.RunFrames(1);
                RewardCore rewards = GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true);
                // Each SetHeroReward appends a hero, so Last right after each call is the hero it
                // added.
                rewards.SetHeroReward("Knight");
                HeroDef knight = profile.Heroes.Last();
                rewards.SetHeroReward("Archer");
                HeroDef archer = profile.Heroes.Last();
                int before = values["HeroStar"];
                profile.Gold = 100;

                // The archer is used up as material, and HeroStar falls by one: for example 5
                // before, 4 after.
                profile.EvolveHero(knight.UniqueID, new List<int> { archer.UniqueID });

                Assert.Equal(before - 1, values["HeroStar"]);
            }
            finally
            {
                // Board level, heroes, section and gold are restored, and the heroes property is
                // announced as changed again.
                boardObject.Destroy();
                profile.Heroes.Clear();
                profile.Heroes.AddRange(heroes);
                // The evolved hero's change went into the profile's section, to be saved: the heroes as they were go in again.
                GameJoin.Call(profile, "OnPropertyChanged", nameof(profile.Heroes));
                (profile.LeaderboardSection, profile.Gold) = (section, gold);
                (section.Leaderboards, section.DirtyFlag) = scores;
            }
        }

        [Fact]
        public void AGachaPullThatRollsAnUnlockedChampionGivesThatHeroUnlocked()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            GachaComponent gacha = game.GetComponent<GachaComponent>(true);
            var (heroes, gold) = (profile.Heroes.ToList(), profile.Gold);
            try
            {
                // Waits for the unlocked-hero gacha before paying 100 gold for one pull.
                Online.Until(fixture, () => gacha.GetGacha("gacha_hero_unlocked") != null);
                profile.Gold = 100;

                gacha.StartGacha(profile, "gacha_hero_unlocked");

                // The appended hero is an Archer with IsLocked false.
                Assert.Equal(("Archer", false, heroes.Count + 1), (profile.Heroes.Last().HeroID, profile.Heroes.Last().IsLocked, profile.Heroes.Count));
            }
            finally
            {
                profile.ResetAchievements(AchievementType.Achievement);
                profile.Heroes.Clear();
                profile.Heroes.AddRange(heroes);
                profile.Gold = gold;
            }
        }

        [Fact]
        public void AnInboxGiftsAttachmentsAreClaimedOnceIntoTheProfile()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            int gold = profile.Gold;
            // A fresh Guid gives the gift an id no earlier message has. Its one choice carries 30
            // Soft.
            var gift = new PlayerProfileComponent.GiftDefinition
            {
                Id = "gift-" + Guid.NewGuid().ToString("N"), RedeemDuration = TimeSpan.FromDays(1),
                Choices = new List<PlayerProfileComponent.RewardPack> { new PlayerProfileComponent.RewardPack { Rewards = new List<LevelRewardData> { new CurrencyReward("Soft", 30, default(TrackingSource)) } } },
            };
            UserInterfaceRequestResponse claimed = null, again = null;

            profile.InboxReceiveGift(gift);
            InboxComponent inbox = game.GetComponent<InboxComponent>(true);
            inbox.ClaimRewardsForMessage(gift.Id, r => claimed = r);
            // The second claim follows at once on the same id. Both callbacks have run by the time
            // of the asserts, since nothing waits.
            inbox.ClaimRewardsForMessage(gift.Id, r => again = r);

            Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, claimed.Status);
            // The 30 Soft land in Gold, which rises by exactly 30, once.
            Assert.Equal(gold + 30, profile.Gold);
            Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, again.Status);
            profile.Gold = gold;
        }

        [Fact]
        public void ACouponCodeRedeemedGrantsItsBundleOnceAndAWrongCodeIsRefused()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            // Coupon requests go to the fixture's services.
            ConfigurationModifiers.IrisEndpoints.Addresses = new[] { fixture.Services.BaseUrl };
            int gold = profile.Gold;
            var answers = new List<IrisRedeemRequestResponse>();

            // Each code waits until its own answer arrives before the next is sent, so answers
            // stay in code order.
            foreach (string code in new[] { "GIFT-2024", "GIFT2024", "NOSUCH" })
            {
                int count = answers.Count;
                profile.UseRedeemCoupon(code, r => answers.Add(r));
                Online.Until(fixture, () => answers.Count > count);
            }

            // The first code succeeds, the same code without its dash is ALREADY_USED, and the
            // unknown code is INVALID_CODE.
            Assert.Equal(new[] { IrisRedeemRequestResponse.IrisRedeemResult.SUCCESS, IrisRedeemRequestResponse.IrisRedeemResult.ALREADY_USED, IrisRedeemRequestResponse.IrisRedeemResult.INVALID_CODE }, answers.Select(a => a.Result));
            Assert.Equal(gold + 30, profile.Gold);
            profile.Gold = gold;
        }

        [Fact]
        public void AnAchievementIsCountedByItsMatcherFromTheGamesEventsThenCompletedAndClaimedForItsRewards()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            int gold = profile.Gold;
            AchievementComponent achievements = game.GetComponent<AchievementComponent>(true);
            AchievementData data = achievements.achievementsMap["achievement_arena_wins"];
            var completed = new List<AchievementData>();
            AchievementMatcher.AchievementProgressionDelegate onCompleted = (p, d, t) => completed.Add(d);
            achievements.AchievementCompleted += onCompleted;
            UserInterfaceRequestResponse early = null, claimed = null;

            // Two wins are not enough, so the first claim fails. One more win completes the
            // achievement, and the second claim succeeds.
            profile.InvokeGenericAchievement("ArenaWin", 2);
            profile.ClaimAchievement(AchievementType.Achievement, data.Id, r => early = r);
            profile.InvokeGenericAchievement("ArenaWin");
            profile.ClaimAchievement(AchievementType.Achievement, data.Id, r => claimed = r);

            Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, early.Status);
            // AchievementCompleted fired exactly once, for this achievement.
            Assert.Equal(new[] { data }, completed);
            Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, claimed.Status);
            Assert.True(profile.GetMainAchievement(data).Claimed);
            // Claiming pays 50 gold, taken back below along with the handler and the achievements.
            Assert.Equal(gold + 50, profile.Gold);
            profile.Gold = gold;
            achievements.AchievementCompleted -= onCompleted;
            profile.ResetAchievements(AchievementType.Achievement);
        }

        [Fact]
        public void ProgressAMatcherAddsToAnotherTypeGoesToTheAchievementOfThatType()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            AchievementData data = game.GetComponent<AchievementComponent>(true).achievementsMap["achievement_arena_wins"];
            // The achievement section is read through reflection; its dailies are cleaned up in
            // finally.
            var dailies = ((AchievementProfile)typeof(PlayerProfileComponent).GetProperty("AchievementSection").GetValue(profile)).Dailies;
            uint main = profile.GetMainAchievement(data).progression;
            try
            {
                // Creates the daily entry for this achievement at progress 0, with the
                // achievement's required amount.
                profile.OnInitAchievement(AchievementType.Daily, data.Id, 0, data.RequiredAmount);
                // AddProgressToType is called by name on the matcher, with type Daily, amount 1
                // and false.
                GameJoin.Call(data.Matcher, "AddProgressToType", profile, AchievementType.Daily, 1u, false);

                Assert.Equal(1u, profile.GetDailyAchievement(data).progression);
                // The main achievement's progression is unchanged by the daily progress.
                Assert.Equal(main, profile.GetMainAchievement(data).progression);
            }
            finally
            {
                dailies.Remove(data.Id);
                profile.ResetAchievements(AchievementType.Achievement);
            }
        }

        [Fact]
        public void AMissionWonAndTheLevelItGivesAreCountedByTheMissionAndLevelUpAchievementsMatchers()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var storage = profile.Session.GetService<StorageService>();
            string saved = null;
            try { saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)); }
            catch (RequestException) { }
            AchievementComponent achievements = game.GetComponent<AchievementComponent>(true);
            var completed = new List<AchievementData>();
            AchievementMatcher.AchievementProgressionDelegate onCompleted = (p, d, t) => completed.Add(d);
            int level = profile.Level, xp = profile.XP, gold = profile.Gold, hard = profile.GetCurrencyAmount("Hard");
            StartMissionResult started = null;
            MissionResult ended = null;
            try
            {
                // The profile is saved and its achievements reset. Level 1 with 0 XP lets the
                // mission's reward trigger a level-up.
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                profile.ResetAchievements(AchievementType.Achievement);
                (profile.Level, profile.XP) = (1, 0);
                achievements.AchievementCompleted += onCompleted;

                profile.StartMission(LevelType.Story, "scenario1", "mission1", Difficulty.Normal, new List<int> { 0, -1, -1 }, "", 0,
                    r => started = r, MissionRedirection.AVOID_AUTO_REDIRECT);
                Online.Until(fixture, () => started != null);
                profile.EndMission(MissionResult.Status.Success, true, r => ended = r);
                Online.Until(fixture, () => ended != null);

                // The level-up achievement completes before the missions-won one.
                Assert.Equal(new[] { "achievement_player_level_up", "achievement_missions_won" }, completed.Select(d => d.Id));
                Assert.True(profile.GetMainAchievement(achievements.achievementsMap["achievement_missions_won"]).Completed);
            }
            finally
            {
                achievements.AchievementCompleted -= onCompleted;
                profile.ResetAchievements(AchievementType.Achievement);
                // Adds 20 solo energy after the mission start spent some.
                profile.AddEnergy("Solo", 20, default, default, default, null, null);
                (profile.Level, profile.XP, profile.Gold) = (level, xp, gold);
                // Adding the difference restores Hard: with 10 before and 14 now, it adds -4.
                profile.AddCurrency("Hard", hard - profile.GetCurrencyAmount("Hard"), default(Tracking.IncomeSource));
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
            }
        }

        [Fact]
        public void AHeroJoiningThePlayerAndItsLevelUpAreCountedByTheirAchievementsMatchers()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            AchievementData data = game.GetComponent<AchievementComponent>(true).achievementsMap["achievement_hero_level_up"];
            AchievementData owned = game.GetComponent<AchievementComponent>(true).achievementsMap["achievement_own_hero"];
            var heroes = profile.Heroes.ToList();
            try
            {
                profile.ResetAchievements(AchievementType.Achievement);
                GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
                // Adding the knight already completes the own-hero achievement.
                Assert.True(profile.GetMainAchievement(owned).Completed);
                // 350 XP on that knight completes the hero level-up achievement.
                profile.AddHeroXP(profile.Heroes.Last(), 350);

                Assert.True(profile.GetMainAchievement(data).Completed);
            }
            finally
            {
                profile.ResetAchievements(AchievementType.Achievement);
                profile.Heroes.Clear();
                profile.Heroes.AddRange(heroes);
                // The hero's level went into the profile's section, to be saved: the heroes as they were go in again.
                GameJoin.Call(profile, "OnPropertyChanged", nameof(profile.Heroes));
            }
        }

        [Fact]
        public void AChangedLeaderboardScoreOfTheProfileIsPostedAndListedOnItsBoard()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            LeaderboardProfile section = profile.LeaderboardSection;
            var scores = (section.Leaderboards, section.DirtyFlag);
            // Only the menu level object is kept, for destruction in finally.
            var (_, _, boardObject) = Boards(profile);
            // A leaderboard client for "HeroLevel" on the fixture's session, later deleted.
            var board = new Leaderboard(Online.Session(fixture), "HeroLevel");
            try
            {
                // Setting 7 marks the board changed. The wait below refetches the first 10 entries
                // until the server lists one.
                profile.LeaderboardSection.SetValue("HeroLevel", 7);

                Leaderboard.LeaderboardData list = null;
                Online.Until(fixture, () => (list = Online.Run(fixture, board.GetEntryListAsync(0, 10))).totalEntries > 0);
                // The single entry holds score 7.
                Assert.Equal(7, (int)list.entries.Single().Data["score"]);
            }
            finally
            {
                boardObject.Destroy();
                profile.LeaderboardSection = section;
                (section.Leaderboards, section.DirtyFlag) = scores;
                // The board is deleted on the server, so no entry remains for later runs.
                Online.Run(fixture, board.DeleteAsync());
            }
        }

        [Fact]
        public void ABlackMarketOfferBoughtIsPaidForGivesItsItemOnceAndCountsOnTheBlackMarketLeaderboard()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var storage = profile.Session.GetService<StorageService>();
            string saved = null;
            try { saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)); }
            catch (RequestException) { }
            var (market, section, gold, hard) = (profile.BlackMarket, profile.LeaderboardSection, profile.Gold, profile.GetCurrencyAmount("Hard"));
            var scores = (section.Leaderboards, section.DirtyFlag);
            var (_, boards, boardObject) = Boards(profile);
            var counted = new Dictionary<object, object>();
            OpenBlackMarketResult opened = null;
            UserInterfaceRequestResponse synced = null, bought = null, again = null;
            try
            {
                // 100 gold is saved before opening the market, so the server holds that balance.
                profile.Gold = 100;
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                profile.OpenBlackMarket(true, r => opened = r);
                // Waits for the market to open and all 4 boards to load, then forces a sync.
                Online.Until(fixture, () => opened != null && boards.Leaderboards.Count == 4);
                Online.Run(fixture, () => { profile.ForceRequestSync(r => synced = r); return Task.CompletedTask; });
                Online.Until(fixture, () => synced != null);
                // Hooked after the sync, so only later changes are recorded, keeping the last
                // value per board key.
                profile.LeaderboardSection.LeaderboardDataChangedEvent += (key, value) => counted[key] = value;
                // The slot is taken before buying, so its price, item and availability can be
                // checked afterwards.
                BlackMarketSlot slot = profile.BlackMarket.Slots[0];
                profile.BuyBlackMarketItem(0, r => bought = r);
                Online.Until(fixture, () => bought != null);
                // The profile's next save keeps the offer sold.
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                profile.BuyBlackMarketItem(0, r => again = r);
                Online.Until(fixture, () => again != null);
                // Posts the changed boards before the asserts.
                profile.LeaderboardSection.PostDirtyLeaderboard();

                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, bought.Status);
                // For example, a price of 40 leaves 60 gold. Hard rises by the item's amount, and
                // the slot is no longer available.
                Assert.Equal((100 - slot.SellPrice, hard + slot.Item.Amount, false), (profile.Gold, profile.GetCurrencyAmount("Hard"), slot.Available));
                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, again.Status);
                // The black market board counted one purchase; the refused second buy added
                // nothing.
                Assert.Equal(1, counted["BlackMarket"]);
                Assert.True(profile.GetMainAchievement(game.GetComponent<AchievementComponent>(true).achievementsMap["achievement_black_market_buy"]).Completed);
            }
            finally
            {
                profile.ResetAchievements(AchievementType.Achievement);
                boardObject.Destroy();
                (profile.BlackMarket, profile.LeaderboardSection, profile.Gold) = (market, section, gold);
                (section.Leaderboards, section.DirtyFlag) = scores;
                // Hard is brought back by the difference; market, section, gold and stored section
                // go back too.
                profile.AddCurrency("Hard", hard - profile.GetCurrencyAmount("Hard"), default(Tracking.IncomeSource));
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
            }
        }

        [Fact]
        public void AShopPurchaseFromTheTabOfAShopAchievementCountsOnItAndOneFromAnotherTabDoesNot()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            AchievementData data = game.GetComponent<AchievementComponent>(true).achievementsMap["achievement_shop_buy"];
            var matcher = (BuyItemFromShopAchievement)data.Matcher;
            try
            {
                // The matcher is limited to "TabIndexPvP": a refill-tab purchase leaves the
                // achievement open and a PvP-tab one completes it.
                matcher.TabName = "TabIndexPvP";
                profile.DispatchBuyItemFromShop("TabIndexRefill");
                Assert.False(profile.GetMainAchievement(data).Completed);
                profile.DispatchBuyItemFromShop("TabIndexPvP");
                Assert.True(profile.GetMainAchievement(data).Completed);
            }
            finally
            {
                // Tab name cleared and achievements reset even if an assertion failed.
                matcher.TabName = null;
                profile.ResetAchievements(AchievementType.Achievement);
            }
        }

        [Fact]
        public void ATutorialStepIsRecordedByTheGameServerAndKeptByTheProfile()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            var storage = profile.Session.GetService<StorageService>();
            string saved = null;
            try { saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)); }
            catch (RequestException) { }
            ChangeStepResult changed = null;
            try
            {
                // The profile is saved, then its stored section is rewritten with mission1 of
                // scenario1 unlocked and reloaded into the profile.
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                JObject section = JObject.Parse(Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)));
                section["Scenarios"] = JObject.Parse("{ 'Story': { 'Scenarios': [ { 'Name': 'scenario1', 'Missions': [ { 'MissionID': 'mission1', 'MissionIsUnlocked': true, 'StarsCount': 0 } ] } ] } }");
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, section.ToString(), null, profile.Session.Credential, CancellationToken.None));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));
                // In the tutorial, a new player has stored nothing yet.
                Online.Run(fixture, storage.removePlistEntry(Profile.GameSectionName, null, profile.Session.Credential, CancellationToken.None));

                // The stored section is removed first, so the step goes to a server with no game
                // section.
                profile.ChangeTutorialStep("tuto_2", r => changed = r);
                Online.Until(fixture, () => changed != null);

                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, changed.Status);
                // The profile keeps the new step locally.
                Assert.Equal("tuto_2", profile.SelfProfileInfo.tutorialStep);
                section = JObject.Parse(Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)));
                // The server's section now holds the step again.
                Assert.Equal("tuto_2", (string)section["TutorialStep"]);
                // Beside the rest of the starting profile, whose story a mission start reads next.
                Assert.NotNull(section.SelectToken("Scenarios.Story"));
            }
            finally
            {
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
            }
        }

        [Fact]
        public void TheDailyLoginRewardOfTheDayIsGivenOnceTheCrmsStandardDataReachedTheProfile()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            // The profile's CRM standard data must have arrived before the daily login is
            // exercised.
            Online.Until(fixture, () => profile.CrmStandardData != null);
            var storage = profile.Session.GetService<StorageService>();
            string saved = null;
            try { saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)); }
            catch (RequestException) { }
            int gold = profile.Gold;
            try
            {
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                JObject section = JObject.Parse(Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)));
                // DailyLogin is emptied and the last login set one day back, so the reload counts
                // as a new day.
                section.Remove("DailyLogin");
                section.Remove("LastLoginForCalendar");
                // A new player has no calendar yet: the CRM's calendar table gives it.
                section["DailyLogin"] = new JObject();
                section["LastLoginForCalendar"] = DateTime.Now.AddDays(-1);
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, section.ToString(), null, profile.Session.Credential, CancellationToken.None));

                Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));

                // The reload grants 20 gold, and the day's reward is left waiting to be claimed.
                Assert.Equal(gold + 20, profile.Gold);
                Assert.Equal(DailyLoginStatus.Waiting, profile.DailyLogin["login"].currentDayRewardList.Single().claimState);

                // The section saved after that login keeps the reward and the calendar; a second login the same day gives nothing more.
                Online.Run(fixture, profile.SaveAsync(CancellationToken.None));
                section = JObject.Parse(Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Profile.GameSectionName, CancellationToken.None)));
                // Last login is now today, so the second reload grants nothing: gold stays at +20.
                section["LastLoginForCalendar"] = DateTime.Now;
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, section.ToString(), null, profile.Session.Credential, CancellationToken.None));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(CancellationToken.None));
                Assert.Equal(gold + 20, profile.Gold);
                Assert.Equal("login", profile.DailyLogin["login"].id);
            }
            finally
            {
                profile.Gold = gold;
                Online.Run(fixture, storage.setPlistEntry(Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, CancellationToken.None));
            }
        }

        [Fact]
        public void ATimeLimitedEventOfTheGameIsActiveByItsScheduleAndItsStartIsApplied()
        {
            string id = "tle-boost-" + Guid.NewGuid().ToString("N");
            // Created an hour ago with start 0 and duration 7200, typed as a
            // TimeLimitedBoostEvent.
            fixture.Services.SocialEvents.Add(new JObject { { "id", id }, { "name", id }, { "created_date", DateTime.UtcNow.AddHours(-1).ToString("o") },
                { "start", 0 }, { "duration", 7200 }, { "fields", new JObject { { "item", new JObject { { "data", new JObject { { "type", "TimeLimitedBoostEvent" } } } } } } } });
            // One whose schedule has ended is not active.
            string ended = "tle-ended-" + Guid.NewGuid().ToString("N");
            // Created three hours ago with start 0 and duration 3600; this one is asserted
            // inactive.
            fixture.Services.SocialEvents.Add(new JObject { { "id", ended }, { "name", ended }, { "created_date", DateTime.UtcNow.AddHours(-3).ToString("o") }, { "start", 0 }, { "duration", 3600 } });
            var events = game.GetComponent<GameTimeLimitedEventsComponent>();
            bool processed = false;
            // The flag is set once the component has processed the loaded events.
            events.OnEventsProcessed += (sender, e) => processed = true;
            // The events the CRM names at the program's start are in before this one replaces them.
            Online.Until(fixture, () => events.IsActiveEvent("season"));

            // Both ids are loaded as the participation list, replacing the events loaded at the
            // program's start.
            Online.Run(fixture, events.LoadEventsAsync(new StandardCrm.TimeLimitedEventsInfo { Participation = new List<string> { id, ended } }));
            Assert.True(events.IsActiveEvent(id));
            Assert.False(events.IsActiveEvent(ended));
            // Only the first event's fields type it as a boost, so exactly one boost event is
            // found.
            Assert.Equal(id, Assert.Single(events.GetEvents<TimeLimitedBoostEvent>()).Id);
            Online.Until(fixture, () => processed);
            // The profile's "TimeLimitedEvents" entry under "_" lists the active id.
            Assert.Contains(id, PlayerProfileComponent.Instance.Get<JObject>("TimeLimitedEvents")["_"].Select(e => (string)e));
            // The CRM's own event list is loaded again, and both events are removed from the
            // services; none of this runs if an assert above failed.
            Online.Run(fixture, events.LoadEventsAsync(game.GetComponent<GameCrmComponent>().CrmConfig.TimeLimitedEvents));
            fixture.Services.SocialEvents.Remove(fixture.Services.SocialEvents.First(e => (string)e["id"] == id));
            fixture.Services.SocialEvents.Remove(fixture.Services.SocialEvents.First(e => (string)e["id"] == ended));
        }

        [Fact]
        public void AMatchResultCountsTheSpendingEventsGoalAndItsReachedMilestoneRewardIsClaimedIntoTheProfile()
        {
            PlayerProfileComponent profile = PlayerProfileComponent.Instance;
            // The CRM's event of the services' data, started from the program's start.
            string id = "season";
            var events = game.GetComponent<GameTimeLimitedEventsComponent>();
            LocalStatistics stats = game.GetComponent<MissionStatisticsComponent>().LocalStatistics;
            int hard = profile.GetCurrencyAmount("Hard"), streak = stats.CurrentStats.WinStreak, best = stats.TotalStats.WinStreak;
            ClaimedSpendingEventMilestoneRewards claimed = null;
            try
            {
                // Waits until "season" is active and the profile has its spending event, then
                // resets it.
                Online.Until(fixture, () => events.IsActiveEvent(id) && profile.GetSpendingEvent(id) != null);
                profile.GetSpendingEvent(id).Reset();

                // One won match adds 20 to the event's amount. Claiming the reached milestone adds
                // 4 Hard.
                profile.ApplyMobaMatchResult(null, true, 0, 0);
                profile.ClaimSpendingEventMilestoneRewards(id, r => claimed = r);

                Assert.Equal(20, profile.GetSpendingEvent(id).Amount);
                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, claimed.Status);
                Assert.Equal(hard + 4, profile.GetCurrencyAmount("Hard"));
            }
            finally
            {
                // Hard is brought back by the difference, both win streaks are restored, and the
                // spending event is reset again.
                profile.AddCurrency("Hard", hard - profile.GetCurrencyAmount("Hard"), default(Tracking.IncomeSource));
                (stats.CurrentStats.WinStreak, stats.TotalStats.WinStreak) = (streak, best);
                profile.GetSpendingEvent(id)?.Reset();
            }
        }
    }
}
