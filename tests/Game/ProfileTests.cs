/*
 * Drives the player profile component through its operations against the game definition and its
 * online storage, asserting on the in-memory state and, in most tests, on the state read back
 * after saving. The common round trip is SaveAsync, then removing or clearing the in-memory copy,
 * then LoadPropertiesAsync, so that whatever the assertions find afterwards can only have come
 * from storage. The constructor joins the game, waits until the hero database has entries, and
 * records a restore action that Dispose runs after each test. Tests that overwrite the stored game
 * section read it first with getPlistV2 and write it back in finally. Gold, heroes, gear and
 * handlers changed in memory are also undone in finally, because every test in the collection
 * shares one engine and one profile.
 */
using System;
using System.Linq;
using Game.Tracking;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The player's profile on the game's definition, as the program loads it from the services
    /// stand-in: its start, its saving, heroes, gear, outfits and currencies.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class ProfileTests : IDisposable
    {
        /// <summary>
        /// Shared engine fixture; every Online helper takes it to drive tasks and waits on the
        /// engine.
        /// </summary>
        readonly EngineFixture fixture;
        /// <summary>
        /// The one profile component all tests mutate directly; changes left here would carry into
        /// later tests.
        /// </summary>
        readonly PlayerProfileComponent profile;
        /// <summary>
        /// Restore action from GameJoin.KeepHeroes, called once in Dispose.
        /// </summary>
        readonly Action putHeroesBack;

        public ProfileTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            // Joining comes first so the game definition exists before GetComponent is called on
            // it.
            GameJoin.Game(fixture);
            profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            // Hero rewards and the element checks below need the hero table loaded, so
            // construction waits until the database lists at least one hero.
            Online.Until(fixture, () => profile.GameDatabase.Heroes.Any());
            // Taken only after the wait, so it is recorded from a profile whose heroes have
            // loaded.
            putHeroesBack = GameJoin.KeepHeroes(fixture);
        }

        /// <summary>
        /// The heroes a test gave, saved or read back, leave the profile and its storage.
        /// </summary>
        public void Dispose()
        {
            putHeroesBack();
        }

        [Fact]
        public void ANewPlayerStartsFromTheDefaultProfileTemplate()
        {
            // The session supplies both the storage service and the credential for each storage
            // call.
            var session = profile.Session;
            var storage = session.GetService<Ixtarex.OnlinePlatform.StorageService>();
            var ct = System.Threading.CancellationToken.None;
            string saved = null;
            // A RequestException from the read leaves saved null, and the finally block then
            // writes "{}" back instead of the previous section.
            try { saved = Online.Run(fixture, storage.getPlistV2(session.Credential, null, Ixtarex.OnlinePlatform.Profile.GameSectionName, ct)); }
            catch (Ixtarex.OnlinePlatform.RequestException) { }
            try
            {
                // Emptying the stored section, zeroing gold and deleting the local file leave the
                // load with no earlier profile to restore, so it must build a new one.
                Online.Run(fixture, storage.setPlistEntry(Ixtarex.OnlinePlatform.Profile.GameSectionName, "{}", null, session.Credential, ct));
                profile.Gold = 0;
                System.IO.File.Delete(profile.Filename);

                // The load is passed as a lambda so Online.Run starts it and runs it to
                // completion.
                Online.Run(fixture, () => profile.LoadPropertiesAsync(ct));

                // Loading reuses this component rather than replacing the static Instance.
                Assert.Same(profile, PlayerProfileComponent.Instance);
                Assert.Equal(PlayerProfileComponent.StateType.New, profile.State);
                // Gold was set to 0 before the load, so 500 can only have come from the starting
                // template.
                Assert.Equal(500, profile.Gold);
                // The starting profile is written to the profile's local file too.
                Assert.Equal(500, (int)Newtonsoft.Json.Linq.JObject.Parse(System.IO.File.ReadAllText(profile.Filename))["Gold"]);
                // The template marks the profile as one needing the demon servant (CreationVersion -1): it owns it once.
                Assert.Single(profile.Heroes, hero => hero.HeroID == "demon");
            }
            finally
            {
                // Puts the section read at the start back, or "{}" if that read failed.
                Online.Run(fixture, storage.setPlistEntry(Ixtarex.OnlinePlatform.Profile.GameSectionName, saved ?? "{}", null, session.Credential, ct));
            }
        }

        [Fact]
        public void AHeroJoiningIsSavedAndReadBackFromTheServicesStorage()
        {
            RewardCore rewards = GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true);
            // The reward appends the new hero to profile.Heroes, which is why Last() picks it up.
            rewards.SetHeroReward("Archer");
            HeroDef archer = profile.Heroes.Last();
            try
            {
                // Saving happens before the removal so the stored copy still holds the archer.
                Online.Run(fixture, profile.SaveAsync(System.Threading.CancellationToken.None));
                // With the archer gone from memory, only the reload can bring it back.
                profile.Heroes.Remove(archer);

                Online.Run(fixture, () => profile.LoadPropertiesAsync(System.Threading.CancellationToken.None));

                // Single also fails if the reload produced the archer twice; the match is by
                // UniqueID because the loaded hero is a new object.
                HeroDef read = profile.Heroes.Single(hero => hero.UniqueID == archer.UniqueID);
                Assert.Equal("Archer", read.HeroID);
                // The element is not set by the test, so it must come from the hero table on load.
                Assert.Equal("Water", read.Element);
            }
            finally
            {
                // RemoveAll by id, since the object in the list is the reloaded one, not archer.
                profile.Heroes.RemoveAll(hero => hero.UniqueID == archer.UniqueID);
            }
        }

        [Fact]
        public void AHeroRewardJoinsWithItsTableDataAndGainsExperience()
        {
            HeroAddXPEventArgs told = null;
            // The handler keeps only the latest event args, which the assertions then read.
            EventHandler<HeroAddXPEventArgs> onXP = (sender, e) => told = e;
            profile.OnHeroAddedXP += onXP;
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            try
            {
                Assert.Equal("Knight", knight.HeroID);
                Assert.Equal("Fire", knight.Element);
                // The new hero's UniqueID must not be shared with any other hero already in the
                // profile.
                Assert.DoesNotContain(profile.Heroes, hero => hero != knight && hero.UniqueID == knight.UniqueID);

                // 40 XP is below the 300 needed for the first level-up (see the next test), so it
                // stays as plain XP.
                profile.AddHeroXP(knight, 40);

                Assert.Equal(40, knight.XP);
                // The event is raised with the same hero object that was passed in.
                Assert.Same(knight, told.Hero);
            }
            finally
            {
                // Unsubscribing matters because the profile outlives this test and would keep
                // calling this closure.
                profile.OnHeroAddedXP -= onXP;
                profile.Heroes.Remove(knight);
            }
        }

        [Fact]
        public void AHeroTakesTheLevelsItsExperienceReachesUpToItsStarsLastAndKeepsThemSaved()
        {
            HeroLevelUpEventArgs told = null;
            EventHandler<HeroLevelUpEventArgs> onLevel = (sender, e) => told = e;
            profile.OnHeroLevelUp += onLevel;
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            try
            {
                // 350 XP gives level 2 with 50 left over, so going from level 1 to 2 uses 300 XP.
                profile.AddHeroXP(knight, 350);

                Assert.Equal(2, knight.Level);
                Assert.Equal(50, knight.XP);
                // OldLevel and NewLevel in the event are 1 and 2, matching a single level-up for
                // this amount.
                Assert.Equal(1, told.OldLevel);
                Assert.Equal(2, told.NewLevel);

                // A further 500 XP leaves the level at 2 because MaxLevel is 2 for this hero.
                profile.AddHeroXP(knight, 500);

                Assert.Equal(2, knight.Level);
                Assert.Equal(2, knight.MaxLevel);

                // Save, remove, then reload, so the level asserted below comes from storage.
                Online.Run(fixture, profile.SaveAsync(System.Threading.CancellationToken.None));
                profile.Heroes.Remove(knight);
                Online.Run(fixture, () => profile.LoadPropertiesAsync(System.Threading.CancellationToken.None));
                Assert.Equal(2, profile.Heroes.Single(hero => hero.UniqueID == knight.UniqueID).Level);
            }
            finally
            {
                profile.OnHeroLevelUp -= onLevel;
                profile.Heroes.RemoveAll(hero => hero.UniqueID == knight.UniqueID);
            }
        }

        [Fact]
        public void AHeroEvolvesToItsNextStarOnlyWhenThePlayerHasItsCostsCurrencyAndMaterials()
        {
            RewardCore rewards = GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true);
            rewards.SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            rewards.SetHeroReward("Archer");
            HeroDef archer = profile.Heroes.Last();
            // Gold is recorded before the test changes it and restored in finally.
            int gold = profile.Gold;
            try
            {
                EvolutionUserInterfaceRequestResponse response = null;
                // 99 is one below the cost; the successful attempt below takes the balance from
                // 100 to 0, so the cost is 100.
                profile.Gold = 99;
                profile.EvolveHero(knight.UniqueID, new System.Collections.Generic.List<int> { archer.UniqueID }, r => response = r);
                Assert.Equal(EvolutionStatus.NotEnoughCurrency, response.SubStatus);
                // A refused evolution keeps the material hero in the profile.
                Assert.Contains(archer, profile.Heroes);

                profile.Gold = 100;
                // Even with enough gold, an empty material list is refused with NotEnoughMaterial.
                profile.EvolveHero(knight.UniqueID, new System.Collections.Generic.List<int>(), r => response = r);
                Assert.Equal(EvolutionStatus.NotEnoughMaterial, response.SubStatus);
                // Success takes the cost (100 to 0), raises Star to 1 and removes the archer used
                // as material.
                profile.EvolveHero(knight.UniqueID, new System.Collections.Generic.List<int> { archer.UniqueID }, r => response = r);

                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, response.Status);
                Assert.Equal(1, knight.Star);
                Assert.Equal(0, profile.Gold);
                Assert.DoesNotContain(archer, profile.Heroes);
            }
            finally
            {
                profile.Gold = gold;
                profile.Heroes.Remove(knight);
                profile.Heroes.Remove(archer);
            }
        }

        [Fact]
        public void AHeroIsAwakenedForItsEssencesOnlyWhenThePlayerHasThem()
        {
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            int gold = profile.Gold;
            try
            {
                AwakeningUserInterfaceRequestResponse response = null;
                // 149 is one below the cost; 150 reaching 0 below shows the awakening costs 150.
                profile.Gold = 149;
                profile.AwakenHero(knight.UniqueID, r => response = r);
                Assert.Equal(AwakeningStatus.NotEnoughCurrency, response.SubStatus);
                // The refused attempt leaves the hero's id unchanged.
                Assert.Equal("Knight", knight.HeroID);

                profile.Gold = 150;
                profile.AwakenHero(knight.UniqueID, r => response = r);

                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, response.Status);
                // The response carries the awakened hero under its own HeroID.
                Assert.Equal("KnightAwakened", response.NewHero.HeroID);
                // The awakened hero keeps a reference to the definition it came from.
                Assert.Equal("Knight", knight.UnawakenedHeroDef.HeroID);
                Assert.Equal(0, profile.Gold);
                // A second awakening of the same UniqueID is refused as AlreadyAwakened.
                profile.AwakenHero(knight.UniqueID, r => response = r);
                Assert.Equal(AwakeningStatus.AlreadyAwakened, response.SubStatus);
            }
            finally
            {
                profile.Gold = gold;
                profile.Heroes.Remove(knight);
            }
        }

        [Fact]
        public void GearIsEquippedOnAHeroAndTakenOff()
        {
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            // HERO_UNASSIGNED marks gear that no hero wears; the equip call below is what sets the
            // wearer.
            var sword = new GearInstance { SlotIndex = 0, HeroUniqueID = GearInstance.HERO_UNASSIGNED };
            profile.AddGear(sword);
            try
            {
                UserInterfaceRequestResponse equipped = null;
                // The assertion right after relies on the callback having run before EquipGear
                // returns.
                profile.EquipGear(sword.UniqueID, knight.UniqueID, response => equipped = response);
                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, equipped.Status);
                // Equipping links both ways: the hero's Gear list holds the sword and the sword
                // holds the hero's id.
                Assert.Contains(sword, knight.Gear);
                Assert.Equal(knight.UniqueID, sword.HeroUniqueID);

                UserInterfaceRequestResponseUnequipGearStatus unequipped = null;
                // Unequipping undoes both links; the sword returns to HERO_UNASSIGNED.
                profile.UnequipGear(sword.UniqueID, knight.UniqueID, false, response => unequipped = response);
                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, unequipped.Status);
                Assert.DoesNotContain(sword, knight.Gear);
                Assert.Equal(GearInstance.HERO_UNASSIGNED, sword.HeroUniqueID);
            }
            finally
            {
                profile.Gear.Remove(sword);
                profile.Heroes.Remove(knight);
            }
        }

        [Fact]
        public void GearEquippedOnAHeroIsSavedAndBackOnItsHeroWhenTheProfileIsReadAgain()
        {
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            var sword = new GearInstance { SlotIndex = 0, HeroUniqueID = GearInstance.HERO_UNASSIGNED };
            profile.AddGear(sword);
            try
            {
                // The overload without a callback is used because only the saved result is checked
                // here.
                profile.EquipGear(sword.UniqueID, knight.UniqueID);
                Online.Run(fixture, profile.SaveAsync(System.Threading.CancellationToken.None));
                // Removing both the hero and the gear means each one, and the link between them,
                // must come back from storage.
                profile.Heroes.Remove(knight);
                profile.Gear.Remove(sword);

                Online.Run(fixture, () => profile.LoadPropertiesAsync(System.Threading.CancellationToken.None));

                HeroDef read = profile.Heroes.Single(hero => hero.UniqueID == knight.UniqueID);
                // On reload the hero's Gear list is filled again from the stored inventory.
                Assert.Equal(sword.UniqueID, read.Gear.Single().UniqueID);
                Assert.Equal(new[] { sword.UniqueID }, profile.GetEquippedHeroGear(knight.UniqueID).Select(gear => gear.UniqueID));
                // The reloaded inventory entry still names the knight as its wearer.
                Assert.Equal(knight.UniqueID, profile.Gear.Single(gear => gear.UniqueID == sword.UniqueID).HeroUniqueID);
            }
            finally
            {
                profile.Gear.RemoveAll(gear => gear.UniqueID == sword.UniqueID);
                profile.Heroes.RemoveAll(hero => hero.UniqueID == knight.UniqueID);
            }
        }

        [Fact]
        public void GearSoldLeavesItsHeroAndTheInventoryForThePriceOfItsLevelAndStar()
        {
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            // Star 2 matters for the sale price asserted below.
            var sword = new GearInstance { SlotIndex = 0, Star = 2, HeroUniqueID = GearInstance.HERO_UNASSIGNED };
            profile.AddGear(sword);
            // The sword is equipped first so the sale must also remove it from the hero.
            profile.EquipGear(sword.UniqueID, knight.UniqueID);
            // Gold is read after equipping, so the +30 below counts only the sale.
            int gold = profile.Gold;
            try
            {
                // Selling needs the price table, so the test waits until it has loaded.
                Online.Until(fixture, () => profile.GearData.SellPriceList != null);
                UserInterfaceRequestResponse sold = null;
                profile.SellGear(sword.UniqueID, response => sold = response);

                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, sold.Status);
                Assert.DoesNotContain(sword, profile.Gear);
                Assert.DoesNotContain(sword, knight.Gear);
                // A star 2 sword at its default level sells for 30 gold.
                Assert.Equal(gold + 30, profile.Gold);
            }
            finally
            {
                profile.Gold = gold;
                profile.Gear.Remove(sword);
                profile.Heroes.Remove(knight);
            }
        }

        [Fact]
        public void GearSubStatsRerolledByThePlayerServiceAreKeptWhenThePlayerChoosesThem()
        {
            // Both sub-stats start at value 0, so any rerolled value in the range 1 to 100 below
            // differs from them.
            var ring = new GearInstance { HeroUniqueID = GearInstance.HERO_UNASSIGNED, SubStats = new System.Collections.Generic.List<SubStats> { new SubStats(GearStatsType.Attack_Flat, 0, true), new SubStats(GearStatsType.Defense_Flat, 0, true) } };
            profile.AddGear(ring);
            var storage = profile.Session.GetService<Ixtarex.OnlinePlatform.StorageService>();
            string saved = null;
            // The stored section is kept because the save below writes the ring into it.
            try { saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Ixtarex.OnlinePlatform.Profile.GameSectionName, System.Threading.CancellationToken.None)); } catch (Ixtarex.OnlinePlatform.RequestException) { }
            try
            {
                // Rerolls index 0 and returns candidates without changing the ring yet.
                GearSubStatsRerollResponse rolled = Online.Run(fixture, profile.TryRerollGearSubStats(ring.UniqueID, 0, System.Threading.CancellationToken.None));
                GearInstance candidate = rolled.rerollResult.subStatsCandidates;
                // Rerolling keeps the sub-stat types and changes only the values.
                Assert.Equal(ring.subStatsTypes, candidate.subStatsTypes);
                Assert.All(candidate.subStatsValues, value => Assert.InRange(value, 1, 100));

                // Passing true accepts the candidates, copying their values onto the ring.
                Online.Run(fixture, profile.TryApplyRerolledGearSubStats(ring.UniqueID, true, System.Threading.CancellationToken.None));

                Assert.Equal(candidate.subStatsValues, ring.subStatsValues);
                Online.Run(fixture, profile.SaveAsync(System.Threading.CancellationToken.None));
                // Removing the ring before the reload makes the final check read the stored
                // values.
                profile.Gear.Remove(ring);
                Online.Run(fixture, () => profile.LoadPropertiesAsync(System.Threading.CancellationToken.None));
                Assert.Equal(candidate.subStatsValues, profile.Gear.Single(gear => gear.UniqueID == ring.UniqueID).subStatsValues);
            }
            finally
            {
                profile.Gear.RemoveAll(gear => gear.UniqueID == ring.UniqueID);
                // Restores the stored section, dropping the ring written by the save.
                Online.Run(fixture, storage.setPlistEntry(Ixtarex.OnlinePlatform.Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, System.Threading.CancellationToken.None));
            }
        }

        [Fact]
        public void AGearPastTheInventoryLimitIsRefusedUntilTheBagIsUpgraded()
        {
            // Filling the bag needs a base limit above 0, so the test waits until the inventory
            // limits have loaded.
            Online.Until(fixture, () => profile.GearData.GetInventoryLimit(Game.Util.ConfigurationConstants.InventoryLimit.Key.BagBase) > 0);
            var added = new System.Collections.Generic.List<GearInstance>();
            // Gear may still be null on a fresh profile; the count taken here marks where the
            // test's gear starts in the list.
            int owned = profile.Gear?.Count ?? 0;
            try
            {
                // Adds unworn gear one at a time until the profile reports the bag full.
                while (!profile.IsGearInventoryFull())
                {
                    added.Add(new GearInstance { HeroUniqueID = GearInstance.HERO_UNASSIGNED });
                    profile.AddGear(added.Last());
                }
                // Data/Gear: the bag holds 5 gears not worn.
                Assert.Equal(5, profile.Gear.Count(gear => gear.HeroUniqueID == GearInstance.HERO_UNASSIGNED));
                // Once the bag is full, AddGearToGearInventory returns null instead of adding the
                // gear.
                Assert.Null(profile.GearData.AddGearToGearInventory(new GearInstance { HeroUniqueID = GearInstance.HERO_UNASSIGNED }));

                // A new player has no upgrade levels yet; the upgrade needs the table it raises.
                profile.UpgradeLevels = new System.Collections.Generic.Dictionary<string, int>();
                // Raises the bag's upgrade level, which lifts the gear limit.
                profile.IncreasePlayerHeroMaxCountUpgradeLevel("Bag");

                // The same call that was refused above now succeeds and returns the added gear.
                added.Add(profile.GearData.AddGearToGearInventory(new GearInstance { HeroUniqueID = GearInstance.HERO_UNASSIGNED }));
                Assert.Contains(added.Last(), profile.Gear);
                Online.Run(fixture, profile.SaveAsync(System.Threading.CancellationToken.None));
                // Nulling UpgradeLevels means the upgrade can only come back from storage.
                profile.UpgradeLevels = null;
                Online.Run(fixture, () => profile.LoadPropertiesAsync(System.Threading.CancellationToken.None));
                // The bag's first upgrade step adds 5, and the level read back keeps it.
                profile.IsGearInventoryFull();
                // The base 5 plus the first upgrade step of 5 gives a limit of 10.
                Assert.Equal(10, profile.MaxGear);
            }
            finally
            {
                // AddGear puts new gear at the end of the list, so removing everything after owned
                // removes only what this test added.
                profile.Gear.RemoveRange(owned, profile.Gear.Count - owned);
                profile.UpgradeLevels = new System.Collections.Generic.Dictionary<string, int>();
                // The stored profile loses them too (the gear list marked changed, as the profile marks it): a later
                // read must not bring them back.
                GameJoin.Call(profile, "AddDirtyObject", new GearInstance());
                // Saves the trimmed gear list and the empty upgrade table so later reads do not
                // restore them.
                Online.Run(fixture, profile.SaveAsync(System.Threading.CancellationToken.None));
            }
        }

        [Fact]
        public void AnOutfitOfTheOutfitTableIsUnlockedOnceAndKeptWithTheProfile()
        {
            var outfits = GameApplication.Instance.GameDefinition.GetComponent<OutfitDataComponent>(true);
            // Unlocking checks the outfit table, so the test waits until that table holds
            // Knight_Armor.
            Online.Until(fixture, () => outfits.OutfitData != null && outfits.OutfitData.ContainsKey("Knight_Armor"));
            try
            {
                // An id not in the table adds nothing; a second unlock of Knight_Armor adds no
                // duplicate, which leaves exactly one entry.
                profile.AddUnlockedOutfit("Unknown_Armor", false);
                profile.AddUnlockedOutfit("Knight_Armor", false);
                profile.AddUnlockedOutfit("Knight_Armor", false);
                Assert.Equal(new[] { "Knight_Armor" }, profile.Outfits.Select(outfit => outfit.OutfitID));

                Online.Run(fixture, profile.SaveAsync(System.Threading.CancellationToken.None));
                // Clearing before the reload makes the check below depend on the saved outfit
                // list.
                profile.Outfits.Clear();
                Online.Run(fixture, () => profile.LoadPropertiesAsync(System.Threading.CancellationToken.None));

                // After the reload the outfit is owned again, so it cannot be added.
                Assert.False(profile.CanAddOutfit("Knight_Armor"));
            }
            finally
            {
                profile.RemoveUnlockedOutfit("Knight_Armor", false);
            }
        }

        [Fact]
        public void AFusionTakesItsMaterialHeroesAndItsCostAfterTheSyncItsRemovalAsksForAndGivesItsHero()
        {
            RewardCore rewards = GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true);
            // Two archers are granted as the fusion's material heroes.
            rewards.SetHeroReward("Archer");
            HeroDef first = profile.Heroes.Last();
            rewards.SetHeroReward("Archer");
            HeroDef second = profile.Heroes.Last();
            int gold = profile.Gold;
            try
            {
                // 150 gold and a save before fusing, so the stored profile matches memory when the
                // fusion asks for its sync.
                profile.Gold = 150;
                Online.Run(fixture, profile.SaveAsync(System.Threading.CancellationToken.None));
                FusionUserInterfaceRequestResponse fused = null;
                // StartFusion is wrapped in a completed task so Online.Run can call it on the
                // engine; its result arrives only through the callback.
                Online.Run(fixture, () => { profile.StartFusion("Archer_Fusion", new System.Collections.Generic.List<int> { first.UniqueID, second.UniqueID }, response => fused = response); return System.Threading.Tasks.Task.CompletedTask; });
                // The callback may not have run when Online.Run returns, so the test waits for
                // fused to be set.
                Online.Until(fixture, () => fused != null);

                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, fused.Status);
                // 150 goes to 50, so the fusion costs 100 gold.
                Assert.Equal(50, profile.Gold);
                Assert.DoesNotContain(profile.Heroes, hero => hero.UniqueID == first.UniqueID || hero.UniqueID == second.UniqueID);
                Assert.Equal("Knight", fused.Reward.Id);
                Assert.Equal("Knight", profile.Heroes.Last().HeroID);
                // The fused hero gets a fresh UniqueID above both materials' ids.
                Assert.True(profile.Heroes.Last().UniqueID > second.UniqueID);
            }
            finally
            {
                profile.Gold = gold;
                // Removing every id from first upward clears both materials if still present and
                // the fused hero, which has a larger id.
                profile.Heroes.RemoveAll(hero => hero.UniqueID >= first.UniqueID);
            }
        }

        [Fact]
        public void AResearchBuildingLevelledForItsCostIsKeptForTheNextStart()
        {
            var ct = System.Threading.CancellationToken.None;
            var storage = profile.Session.GetService<Ixtarex.OnlinePlatform.StorageService>();
            string saved = null;
            try { saved = Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Ixtarex.OnlinePlatform.Profile.GameSectionName, ct)); } catch (Ixtarex.OnlinePlatform.RequestException) { }
            ResearchComponent research = GameApplication.Instance.GameDefinition.GetComponent<ResearchComponent>(true);
            // Levelling HQ needs its building entry, so the test waits for the research data.
            Online.Until(fixture, () => research.Buildings.ContainsKey("HQ"));
            int gold = profile.Gold;
            try
            {
                // Clearing the levels makes HQ start from level 0.
                profile.BuildingLevels.Clear();
                profile.Gold = 150;
                ResearchLevelUpResponse response = null;
                research.LevelUpBuilding("HQ", r => response = r);
                // The response is set before LevelUpBuilding returns, as it is read straight away.
                Assert.True(response.IsSuccess);
                // Data/Meta/Research: the HQ's first level costs 100 gold.
                Assert.Equal(50, profile.Gold);

                Online.Run(fixture, profile.SaveAsync(ct));
                // Clearing before the reload means level 1 below can only come from storage.
                profile.BuildingLevels.Clear();
                Online.Run(fixture, () => profile.LoadPropertiesAsync(ct));

                Assert.Equal(1, research.GetBuildingLevel("HQ"));
            }
            finally
            {
                // Restores the stored section, then reloads so memory matches it before the levels
                // and gold are reset.
                Online.Run(fixture, storage.setPlistEntry(Ixtarex.OnlinePlatform.Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, ct));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(ct));
                profile.BuildingLevels.Clear();
                profile.Gold = gold;
            }
        }

        [Fact]
        public void ALoadoutSavedForAGameModeIsKeptAndReadBackWithTheProfile()
        {
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            try
            {
                PlayerProfileComponent.SaveLoadoutResponse saved = null;
                profile.SaveLoadoutRequest("Arena", new System.Collections.Generic.List<int> { knight.UniqueID }, response => saved = response);
                Assert.Equal(1, saved.Status);

                Online.Run(fixture, profile.SaveAsync(System.Threading.CancellationToken.None));
                profile.LoadoutInfos.Remove("Arena");
                Online.Run(fixture, () => profile.LoadPropertiesAsync(System.Threading.CancellationToken.None));

                Assert.Equal(new[] { knight.UniqueID }, profile.LoadoutInfos["Arena"].GetTeamChampionList());
            }
            finally
            {
                profile.LoadoutInfos?.Remove("Arena");
                profile.Heroes.Remove(knight);
            }
        }

        [Fact]
        public void WhatANewPlayerStartsWithAndGainsIsSavedAndReadBackByTheNextStart()
        {
            var ct = System.Threading.CancellationToken.None;
            var storage = profile.Session.GetService<Ixtarex.OnlinePlatform.StorageService>();
            // Reads the stored game section as text each time it is called.
            Func<string> stored = () => Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Ixtarex.OnlinePlatform.Profile.GameSectionName, ct));
            string saved = null;
            try { saved = stored(); } catch (Ixtarex.OnlinePlatform.RequestException) { }
            var posted = new System.Collections.Generic.Dictionary<object, object>();
            try
            {
                // An empty stored section, then a load, gives the test a new player.
                Online.Run(fixture, storage.setPlistEntry(Ixtarex.OnlinePlatform.Profile.GameSectionName, "{}", null, profile.Session.Credential, ct));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(ct));
                // Summon starts at 2 here; adding 1 later must post 3.
                profile.AddLeaderboardValue("Summon", 2);
                profile.AddPlayerXP(250);
                // Level and XP are captured after the 250 XP so the reload can be compared with
                // them.
                var (level, xp) = (profile.Level, profile.XP);
                Online.Run(fixture, profile.SaveAsync(ct));
                (profile.LeaderboardSection, profile.Level, profile.XP) = (new LeaderboardProfile(), 0, 0);

                Online.Run(fixture, () => profile.LoadPropertiesAsync(ct));

                // The saved JSON marks the first story mission as unlocked.
                Assert.True((bool)Newtonsoft.Json.Linq.JObject.Parse(stored()).SelectToken("Scenarios.Story.Scenarios[0].Missions[0].MissionIsUnlocked"));
                Assert.Equal((level, xp), (profile.Level, profile.XP));
                // Subscribing after the reload matters because the load replaced
                // LeaderboardSection.
                profile.LeaderboardSection.LeaderboardDataChangedEvent += (key, value) => posted[key] = value;
                profile.AddLeaderboardValue("Summon", 1);
                profile.LeaderboardSection.PostDirtyLeaderboard();
                // 2 saved plus 1 added gives 3: the posted value is the running total, not the
                // increment.
                Assert.Equal(3, posted["Summon"]);
            }
            finally
            {
                // Restores the stored section and reloads so memory matches it.
                Online.Run(fixture, storage.setPlistEntry(Ixtarex.OnlinePlatform.Profile.GameSectionName, saved ?? "{}", null, profile.Session.Credential, ct));
                Online.Run(fixture, () => profile.LoadPropertiesAsync(ct));
            }
        }

        [Fact]
        public void AHardCurrencyGainedAndAnEnergyChangedAreSavedAndReadBack()
        {
            var ct = System.Threading.CancellationToken.None;
            var storage = profile.Session.GetService<Ixtarex.OnlinePlatform.StorageService>();
            // Reads the stamina amount from the stored JSON; it is null if that path is absent.
            Func<int?> stamina = () => (int?)Newtonsoft.Json.Linq.JObject.Parse(Online.Run(fixture, storage.getPlistV2(profile.Session.Credential, null, Ixtarex.OnlinePlatform.Profile.GameSectionName, ct))).SelectToken("Energies.Stamina.LastUpdatedAmount");
            int hard = profile.GetCurrencyAmount(Currencies.Hard), gold = profile.Gold;
            try
            {
                profile.AddCurrency(Currencies.Hard, 30, IncomeSource.Shop);
                profile.AddEnergy("Stamina", 5, default(SpendAction), IncomeSource.Shop, LevelType.Story, "m1", "s1");
                Online.Run(fixture, profile.SaveAsync(ct));
                // The stamina stored after the +5 is kept as the reference for the later -5.
                int saved = stamina().Value;
                // Undone only in memory and not saved, so the reload brings the +30 back.
                profile.AddCurrency(Currencies.Hard, -30, IncomeSource.Shop);

                Online.Run(fixture, () => profile.LoadPropertiesAsync(ct));

                Assert.Equal(hard + 30, profile.GetCurrencyAmount(Currencies.Hard));
                // Gold was not touched and must be unchanged after the reload.
                Assert.Equal(gold, profile.Gold);
                profile.AddEnergy("Stamina", -5, default(SpendAction), IncomeSource.Shop, LevelType.Story, "m1", "s1");
                Online.Run(fixture, profile.SaveAsync(ct));
                // Saving after -5 lowers the stored amount by exactly 5.
                Assert.Equal(saved - 5, stamina());
            }
            finally
            {
                // Adds the difference between the starting amount and the current amount, taking
                // hard currency back to where it began.
                profile.AddCurrency(Currencies.Hard, hard - profile.GetCurrencyAmount(Currencies.Hard), IncomeSource.Shop);
                profile.Gold = gold;
            }
        }

        [Fact]
        public void CurrenciesReceivedAndSpentAndEnergyChangedAreTold()
        {
            CurrencyReceivedArgs received = null;
            CurrencySpentArgs spent = null;
            EnergyChangedEventArgs energy = null;
            EventHandler<CurrencyReceivedArgs> onReceived = (sender, e) => received = e;
            EventHandler<CurrencySpentArgs> onSpent = (sender, e) => spent = e;
            EventHandler<EnergyChangedEventArgs> onEnergy = (sender, e) => energy = e;
            profile.OnCurrencyReceived += onReceived;
            profile.OnCurrencySpent += onSpent;
            profile.OnEnergyChanged += onEnergy;
            int hard = profile.GetCurrencyAmount(Currencies.Hard);
            try
            {
                profile.AddCurrency(Currencies.Hard, 30, IncomeSource.Shop);
                // A negative amount raises the spent event instead of the received one, with the
                // quantity given as a positive 12.
                profile.AddCurrency(Currencies.Hard, -12, IncomeSource.Shop);
                profile.AddEnergy("Stamina", 5, default(SpendAction), IncomeSource.Shop, LevelType.Story, "m1", "s1");

                // 30 received minus 12 spent gives a net 18.
                Assert.Equal(hard + 18, profile.GetCurrencyAmount(Currencies.Hard));
                Assert.Equal(Currencies.Hard, received.Id);
                Assert.Equal(30, received.Quantity);
                Assert.Equal(12, spent.Quantity);
                Assert.Equal("Stamina", energy.ChangedEnergy);
                Assert.Equal(5, energy.Delta);
            }
            finally
            {
                profile.OnCurrencyReceived -= onReceived;
                profile.OnCurrencySpent -= onSpent;
                profile.OnEnergyChanged -= onEnergy;
                // Undoes the net currency change and the stamina change, after the handlers are
                // removed so the undo raises nothing into this test.
                profile.AddCurrency(Currencies.Hard, hard - profile.GetCurrencyAmount(Currencies.Hard), IncomeSource.Shop);
                profile.AddEnergy("Stamina", -5, default(SpendAction), IncomeSource.Shop, LevelType.Story, "m1", "s1");
            }
        }
    }
}
