using System.Linq;
using Game;
using Game.Tests;
using Ixtarex.Engine;
using Ixtarex.Engine.Tests;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using Xunit;

namespace UserInterface.Tests
{
    /// <summary>
    /// The champion screens' inventory bridge on the launcher's menu level, onto the profile's heroes.
    /// </summary>
    [Collection(EngineCollection.Name)]
    public class UIChampionsTests
    {
        readonly EngineFixture fixture;
        readonly PlayerProfileComponent profile;

        public UIChampionsTests(EngineFixture fixture)
        {
            this.fixture = fixture;
            GameJoin.Game(fixture);
            profile = GameApplication.Instance.GameDefinition.GetComponent<PlayerProfileComponent>(true);
            Online.Until(fixture, () => profile.GameDatabase.Heroes.Any());
        }

        /// <summary>
        /// The collection lists a hero that joined the profile, as the profile holds it.
        /// </summary>
        [Fact]
        public void TheCollectionListsTheHeroesTheProfileOwns()
        {
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Archer");
            HeroDef archer = profile.Heroes.Last();
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                var champions = InventoryBridge.Instance.GetChampions();
                Assert.Equal(profile.Heroes.Count, champions.Count);
                ChampionVO vo = Assert.Single(champions, c => c.UniqueID == archer.UniqueID);
                Assert.Equal("Archer", vo.HeroID);
                Assert.Same(archer, vo.championData.def);
            }
            finally
            {
                profile.Heroes.Remove(archer);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A hero's page gets the hero's stats before combat from the champions table through the bridge.
        /// </summary>
        [Fact]
        public void AHerosPageGetsItsStatsFromTheTables()
        {
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Archer");
            HeroDef archer = profile.Heroes.Last();
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                ChampionVO vo = InventoryBridge.Instance.GetChampions().Single(c => c.UniqueID == archer.UniqueID);
                InventoryBridge.Instance.FillChampionStats(vo);
                var stats = (Stats.MainStats)vo.GetVariable("preCombatStats");
                Assert.Equal(900, stats.Health);
                Assert.Equal(110, stats.Attack);
            }
            finally
            {
                profile.Heroes.Remove(archer);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A hero's page shows the gear equipped on it through the bridge and the skills the skills table gives it.
        /// </summary>
        [Fact]
        public void AHerosPageShowsTheGearEquippedOnItAndItsSkills()
        {
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Archer");
            HeroDef archer = profile.Heroes.Last();
            var bow = new GearInstance { SlotIndex = 0, HeroUniqueID = GearInstance.HERO_UNASSIGNED };
            profile.AddGear(bow);
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                UserInterfaceRequestResponse equipped = null;
                InventoryBridge.Instance.EquipGear(bow.UniqueID, archer.UniqueID, r => equipped = r);
                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, equipped.Status);
                ChampionVO vo = InventoryBridge.Instance.GetChampions().Single(c => c.UniqueID == archer.UniqueID);
                Assert.Equal(new[] { bow.UniqueID }, (System.Collections.Generic.List<int>)vo.GetVariable("gearUniqueIDs"));
                InventoryBridge.Instance.FillChampionSkillVO(vo);
                var skills = (System.Collections.Generic.List<SkillVO>)vo.GetVariable("validSkills");
                Assert.Equal("Volley", Assert.Single(skills).Data.SkillID);
            }
            finally
            {
                profile.Gear.Remove(bow);
                profile.Heroes.Remove(archer);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// Evolution through the bridge spends its gold and its material hero and raises the hero's star on its page.
        /// </summary>
        [Fact]
        public void EvolutionSpendsItsCostsAndRaisesTheHero()
        {
            WithAKnightAndAnArcherOnTheMenuLevel((knight, archer) =>
            {
                profile.Gold = 100;
                EvolutionUserInterfaceRequestResponse response = null;
                InventoryBridge.Instance.Evolve(knight.UniqueID, new System.Collections.Generic.List<int> { archer.UniqueID }, r => response = r);
                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, response.Status);
                Assert.Equal(0, profile.Gold);
                Assert.DoesNotContain(archer, profile.Heroes);
                Assert.Equal(1, (int)InventoryBridge.Instance.GetChampions().Single(c => c.UniqueID == knight.UniqueID).GetVariable("star"));
            });
        }

        /// <summary>
        /// Power-up through the bridge is refused short of its gold; paid, it takes its material
        /// hero for the experience the material's table gives, and the hero takes its next level.
        /// </summary>
        [Fact]
        public void PowerUpSpendsItsGoldAndItsMaterialAndRaisesTheHero()
        {
            WithAKnightAndAnArcherOnTheMenuLevel((knight, archer) =>
            {
                var materials = new System.Collections.Generic.List<int> { archer.UniqueID };
                PowerUpUserInterfaceRequestResponse response = null;
                profile.Gold = 49;
                InventoryBridge.Instance.PowerUp(knight.UniqueID, materials, r => response = r);
                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Failure, response.Status);
                Assert.Contains(archer, profile.Heroes);
                profile.Gold = 50;
                InventoryBridge.Instance.PowerUp(knight.UniqueID, materials, r => response = r);
                Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, response.Status);
                Assert.Equal(0, profile.Gold);
                Assert.DoesNotContain(archer, profile.Heroes);
                Assert.Equal(1, knight.Level);
                Assert.Equal(50, knight.XP);
            });
        }

        /// <summary>
        /// Gear taken off through the bridge leaves its hero, and a hero awakened through it (for its 150 gold)
        /// becomes its awakened hero: each answers as the profile's own.
        /// </summary>
        [Fact]
        public void GearTakenOffAndAHeroAwakenedThroughTheBridgeAnswerAsTheProfilesOwn()
        {
            WithAKnightAndAnArcherOnTheMenuLevel((knight, archer) =>
            {
                var bow = new GearInstance { SlotIndex = 0, HeroUniqueID = GearInstance.HERO_UNASSIGNED };
                profile.AddGear(bow);
                try
                {
                    InventoryBridge.Instance.EquipGear(bow.UniqueID, archer.UniqueID);
                    UserInterfaceRequestResponseUnequipGearStatus unequipped = null;
                    InventoryBridge.Instance.UnequipGear(bow.UniqueID, archer.UniqueID, r => unequipped = r);
                    Assert.Equal(UserInterfaceRequestResponse.RequestStatus.Success, unequipped.Status);
                    Assert.DoesNotContain(bow, archer.Gear);

                    profile.Gold = 150;
                    AwakeningUserInterfaceRequestResponse awakened = null;
                    InventoryBridge.Instance.Awaken(knight.UniqueID, r => awakened = r);
                    Assert.Equal("KnightAwakened", awakened.NewHero.HeroID);
                }
                finally
                {
                    profile.Gear.Remove(bow);
                }
            });
        }

        /// <summary>
        /// A Knight then an Archer join the profile and the menu level runs the job on them; the
        /// gold and the heroes are put back after.
        /// </summary>
        void WithAKnightAndAnArcherOnTheMenuLevel(System.Action<HeroDef, HeroDef> job)
        {
            RewardCore rewards = GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true);
            rewards.SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            rewards.SetHeroReward("Archer");
            HeroDef archer = profile.Heroes.Last();
            int gold = profile.Gold;
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                job(knight, archer);
            }
            finally
            {
                profile.Gold = gold;
                profile.Heroes.Remove(knight);
                profile.Heroes.Remove(archer);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// Gear chosen on the sell screen and sold from it (its sell panel, then yes on the generic
        /// alert) leaves the inventory for its price.
        /// </summary>
        [Fact]
        public void GearSoldFromTheSellScreenLeavesTheInventoryForItsPrice()
        {
            SellingAGearOnTheMenuLevel(sword =>
            {
                var root = UserInterface.Managers.RootManager.Instance;
                root.PopUpStack.Push(typeof(UserInterface.Menus.Inventory.GearSell));
                fixture.RunFrames(1);
                var screen = Assert.IsType<UserInterface.Menus.Inventory.GearSell>(root.PopUpStack.Top);
                screen.SelectedGearIDs = new System.Collections.Generic.List<int> { sword.UniqueID };
                Touches.TapPlaced(fixture, screen.GetChildByName("mc_sellDetails"), 63, 92.0);
                Touches.TapPlaced(fixture, root.ControlsByType[typeof(UserInterface.Controls.GenericAlert.GenericAlert)].GetChildByName("btn_confirm"), 64, 93.0);
            });
        }

        /// <summary>
        /// A two-star gear joins the inventory and the menu level runs the sale; the gear must have
        /// left the inventory for its price (30 gold). The gold and the gear are put back after.
        /// </summary>
        void SellingAGearOnTheMenuLevel(System.Action<GearInstance> sale)
        {
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            fixture.RunFrames(2);
            // The profile the menus work on (the one the root took at its start).
            var profile = UserInterface.Managers.RootManager.Instance.Profile;
            // What earlier tests left in the shared profile is put aside: a profile they read back
            // from storage may hold gear whose ids its id generator gives again.
            var kept = new System.Collections.Generic.List<GearInstance>(profile.Gear);
            profile.Gear.Clear();
            var sword = new GearInstance { SlotIndex = 0, Star = 2, HeroUniqueID = GearInstance.HERO_UNASSIGNED };
            profile.AddGear(sword);
            int gold = profile.Gold;
            try
            {
                Online.Until(fixture, () => profile.GearData.SellPriceList != null);
                sale(sword);
                Assert.DoesNotContain(sword, profile.Gear);
                Assert.Equal(gold + 30, profile.Gold);
            }
            finally
            {
                profile.Gold = gold;
                profile.Gear.Remove(sword);
                profile.Gear.AddRange(kept);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// A research building levelled through the research bridge waits for its headquarter's level,
        /// then pays its level's cost and rises a level in the profile.
        /// </summary>
        [Fact]
        public void ResearchLevelledWaitsForItsHeadquarterAndPaysItsCost()
        {
            int gold = profile.Gold;
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                var research = (UserInterface.Bridges.Research.ResearchBridge)UserInterface.Managers.RootManager.Instance.BridgesByType[typeof(UserInterface.Bridges.Research.ResearchBridge)];
                profile.Gold = 150;
                ResearchLevelUpResponse response = null;
                research.LevelUpBuilding("Lab", r => response = r);
                Assert.Equal("HQ Level Required: 1", response.Error);
                research.LevelUpBuilding("HQ", r => response = r);
                research.LevelUpBuilding("Lab", r => response = r);
                Assert.True(response.IsSuccess);
                Assert.Equal(0, profile.Gold);
                Assert.Equal(1, profile.BuildingLevels["HQ"]);
                Assert.Equal(1, profile.BuildingLevels["Lab"]);
            }
            finally
            {
                profile.Gold = gold;
                profile.BuildingLevels.Clear();
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }

        /// <summary>
        /// An outfit put on from a champion's outfits tab (its equip button, then the pop-up's
        /// confirm) is worn by the hero and saved with it.
        /// </summary>
        [Fact]
        public void AnOutfitPutOnFromTheOutfitsTabIsWornByTheHeroAndSaved()
        {
            var outfits = GameApplication.Instance.GameDefinition.GetComponent<OutfitDataComponent>(true);
            Online.Until(fixture, () => outfits.OutfitData != null && outfits.OutfitData.ContainsKey("Knight_Armor"));
            GameApplication.Instance.GameDefinition.GetComponent<RewardCore>(true).SetHeroReward("Knight");
            HeroDef knight = profile.Heroes.Last();
            profile.AddUnlockedOutfit("Knight_Armor", false);
            GameObject menus = new UIStartTests(fixture).LoadMenuLevel();
            try
            {
                fixture.RunFrames(2);
                UserInterface.Managers.RootManager.Instance.MenuStack.Push(typeof(UserInterface.Menus.Main.Main));
                fixture.RunFrames(1);
                var menu = UserInterface.Managers.RootManager.Instance.CurrentMenu;
                var tab = (UserInterface.Menus.Inventory.Controls.ChampionInventoryTabOutfits)Ixtarex.Engine.UI.Flash.Display.Library.CreateInstance("ChampionInventoryTabOutfits", null);
                menu.AddChild(tab);
                tab.SelectedChampionVO = InventoryBridge.Instance.GetChampions().Single(c => c.UniqueID == knight.UniqueID);
                tab.SelectedChampionVO.CrmOutfitId = "Knight_Armor";
                tab.RefreshData();
                Touches.TapPlaced(fixture, tab.GetChildByName("btn_equip"), 61, 90.0);
                var confirm = Assert.IsType<UserInterface.Menus.Inventory.Controls.EquipGearConfirmPopUp>(menu.GetChildAt(menu.NumChildren - 1));
                Touches.TapPlaced(fixture, confirm.GetChildByName("btn_confirm"), 62, 91.0);
                Assert.Equal("Knight_Armor", knight.EquippedOutfit);

                Online.Run(fixture, profile.SaveAsync(System.Threading.CancellationToken.None));
                profile.Heroes.Remove(knight);
                Online.Run(fixture, () => profile.LoadPropertiesAsync(System.Threading.CancellationToken.None));
                HeroDef read = profile.Heroes.Single(hero => hero.UniqueID == knight.UniqueID);
                Assert.Equal("Knight_Armor", read.EquippedOutfit);
                Assert.Equal("Knight_Armor", read.Outfit.OutfitID);
            }
            finally
            {
                profile.Heroes.RemoveAll(hero => hero.UniqueID == knight.UniqueID);
                profile.RemoveUnlockedOutfit("Knight_Armor", false);
                menus.Destroy();
                fixture.RunFrames(1);
            }
        }
    }
}
