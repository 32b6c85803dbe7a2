using System;
using Game;
using System.Collections.Generic;

using UserInterface.Bridges.Leaderboards;
using UserInterface.Bridges.PlayerProfile.VO;

using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace UserInterface.Bridges.PlayerProfile
{
    /// <summary>
    /// This bridge serves the profile inventory screens for champions and gear. Requests report
    /// back through callbacks, and many of those callbacks default to null so a caller can ignore
    /// the result. Every member is marked NoInlining, so the JIT keeps each one as its own call and
    /// stack frame.
    /// </summary>
    public class InventoryBridge : Bridge
    {
        /// <summary>
        /// The bridge the UI root registered for this type.
        /// </summary>
        public static InventoryBridge Instance { get { return UserInterface.Managers.RootManager.Instance?.BridgesByType.GetValueOrDefault(typeof(InventoryBridge)) as InventoryBridge; } }

        int _championSelectedID;
        /// <summary>
        /// The unique id of the hero the champion screens show (a portrait tapped selects its hero).
        /// </summary>
        public int SelectedChampionID
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _championSelectedID; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _championSelectedID = value;
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or catch its exceptions. The outcome
        /// is reported only through the callback.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async void GetChampionLendingTask(string fedId, Action<PlayerProfileComponent.ChampionLendingResponse> callback)
        {

        }

        #region Champions
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FillChampionSkillVO(ChampionVO champion)
        {
            // A null champion, or one without championData, is ignored here rather than throwing.
            // The HeroDef overload is reached only when both exist.
            if (champion != null && champion.championData != null)
            {
                // The HeroDef comes from the champion's own data. Callers that need another
                // definition, or have no championData, can call the two-argument overload
                // directly.
                FillChampionSkillVO(champion, champion.championData.def);
            }
        }

        /// <summary>
        /// This overload takes the HeroDef explicitly, so skill data can be filled from a
        /// definition other than the champion's own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FillChampionSkillVO(ChampionVO champion, HeroDef heroDef)
        {
            // The hero's skills as the skills table files them (its HeroID, then the skill's place), in the table's order.
            List<SkillVO> skills = new List<SkillVO>();
            foreach (KeyValuePair<string, SkillData> skill in PlayerProfile.GameDatabase.Skills)
            {
                if (skill.Key.StartsWith(heroDef.HeroID + "_"))
                {
                    skills.Add(new SkillVO { Data = skill.Value, Description = UserInterface.Managers.LocalizationManager.GetString(skill.Value.DescriptionLocId) });
                }
            }
            Dictionary<int, SkillVO> byIndex = new Dictionary<int, SkillVO>();
            for (int i = 0; i < skills.Count; i++)
            {
                byIndex[i] = skills[i];
            }
            champion.Skills = byIndex;
            champion.ValidSkills = skills;
        }

        /// <summary>
        /// The skills of the profile's hero of that unique id, as the skills table gives its hero
        /// (FillChampionSkillVO); none for a hero the profile doesn't own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<SkillVO> GetFullSkills(int uniqueID)
        {
            ChampionVO champion = GetChampions().Find(vo => vo.UniqueID == uniqueID);
            FillChampionSkillVO(champion);
            return champion?.ValidSkills ?? new List<SkillVO>();
        }

        /// <summary>
        /// The battle rating of the profile's hero of that unique id: its health, attack and defense
        /// before combat (FillChampionStats) added up; 0 for a hero the profile doesn't own.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public int GetBattleRating(int uniqueID)
        {
            ChampionVO champion = GetChampions().Find(vo => vo.UniqueID == uniqueID);
            if (champion == null)
            {
                return 0;
            }
            FillChampionStats(champion);
            Stats.MainStats stats = champion.PreCombatStats;
            return stats == null ? 0 : (int)System.Math.Round(stats.Health + stats.Attack + stats.Defense);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OverrideChampionSkills(ChampionVO champion, List<SkillData> skills)
        {
        }

        /// <summary>
        /// The view objects of the heroes the profile owns, in the profile's order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ChampionVO> GetChampions()
        {
            return PlayerProfile.Heroes.ConvertAll(hero => new ChampionVO(hero) { Root = Root });
        }

        /// <summary>
        /// The champions the profile owns that the MOBA plays.
        /// </summary>
        public List<ChampionVO> GetMobaChampions()
        {
            return GetChampions().FindAll(vo => vo.Data != null && vo.Data.MOBACompatible);
        }

        /// <summary>
        /// The MOBA champion the player picked (SelectedChampionID); null when none of them.
        /// </summary>
        public ChampionVO GetMobaSelectedChampion()
        {
            return GetMobaChampions().Find(vo => vo.UniqueID == SelectedChampionID);
        }

        /// <summary>
        /// The player picks the MOBA champion of that unique id (empty or no number: none).
        /// </summary>
        public void SelectMOBAChampion(string uniqueID)
        {
            int id;
            SelectedChampionID = int.TryParse(uniqueID, out id) ? id : 0;
        }

        /// <summary>
        /// The weapon slot (from 1) each champion, by unique id, takes into its match.
        /// </summary>
        public Dictionary<int, int> ChampionWeaponSlots { get; } = new Dictionary<int, int>();

        /// <summary>
        /// The champion takes the weapon of that slot (from 1) into its match.
        /// </summary>
        public void SelectChampionWeapon(int uniqueID, int slot)
        {
            ChampionWeaponSlots[uniqueID] = slot;
        }

        /// <summary>
        /// The champion the player last picked (SelectedChampionID); null when the profile doesn't own it.
        /// </summary>
        public ChampionVO GetLastUsedChampion()
        {
            return GetChampions().Find(vo => vo.UniqueID == SelectedChampionID);
        }

        /// <summary>
        /// The champion the player last picked when it is of that class; null otherwise.
        /// </summary>
        public ChampionVO GetLastUsedChampionByRole(Game.CharacterComponent.CharClass role)
        {
            ChampionVO champion = GetLastUsedChampion();
            return champion != null && champion.Type == role ? champion : null;
        }

        /// <summary>
        /// The view objects of the heroes the profile owns in the filter's order: by unique id,
        /// highest first when the filter sorts descending; in the profile's order with no filter.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public List<ChampionVO> GetChampionCollection(ChampionFilter filter)
        {
            List<ChampionVO> champions = GetChampions();
            if (filter != null)
            {
                champions.Sort((a, b) => filter.SortDescending ? b.UniqueID.CompareTo(a.UniqueID) : a.UniqueID.CompareTo(b.UniqueID));
            }
            return champions;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FillChampionStats(ChampionVO champion)
        {
            // The stats come from the champion's hero in the profile, worked out again from the tables.
            HeroDef def = champion.championData?.def;
            if (def == null)
            {
                return;
            }
            PlayerProfile.GameDatabase.SetHeroStats(def, true);
            champion.BaseStats = def.BaseStats;
            champion.PreCombatStats = def.PreCombatStats;
            champion.MOBAStartBaseStats = def.MOBAStartBaseStats;
            champion.MOBAStartBonusStats = def.MOBAStartBonusStats;
            champion.MOBAFinalBaseStats = def.MOBAFinalBaseStats;
            champion.MOBAFinalBonusStats = def.MOBAFinalBonusStats;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearSelectedIndexes()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LinkToLocation(ChampionLocationData location, bool forceStack = false)
        {
        }
        #endregion

        #region Champions Debug Requests

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveNewTag(ChampionVO championVO)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveAllNewTags()
        {

        }

        #region PowerUp
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PowerUp(int targetUniqueID, List<int> materialUniqueIDs, Action<PowerUpUserInterfaceRequestResponse> callback = null)
        {
            PlayerProfile.PowerUpHero(targetUniqueID, materialUniqueIDs, callback);
        }
        #endregion

        /// <summary>
        /// What a power-up of the champion costs, by the game's tables: the gold its star and level
        /// ask (PowerUpCost).
        /// </summary>
        public List<CurrencyCostVO> GetPowerUpParams(ChampionVO champion)
        {
            MetaComponent meta = Ixtarex.Engine.GameApplication.Instance.GameDefinition.GetComponent<MetaComponent>(true);
            return new List<CurrencyCostVO> { new CurrencyCostVO { Type = Game.Currencies.Soft, Amount = champion == null || meta == null ? -1 : meta.GetHeroPowerUpCost(champion.Star, champion.Level) } };
        }

        /// <summary>
        /// What evolving the champion to its next star costs, by the game's tables (EvolutionCosts);
        /// none where they give no evolution from its star.
        /// </summary>
        public List<CurrencyCostVO> GetEvolveParams(ChampionVO champion)
        {
            MetaComponent meta = Ixtarex.Engine.GameApplication.Instance.GameDefinition.GetComponent<MetaComponent>(true);
            EvolutionCostData cost = champion == null || meta == null ? null : meta.GetEvolutionCost(champion.Star);
            return cost == null ? new List<CurrencyCostVO>() : new List<CurrencyCostVO> { new CurrencyCostVO { Type = cost.CurrencyId, Amount = cost.CurrencyQty } };
        }

        /// <summary>
        /// The stats a power-up of the champion with those materials starts from: its stats before
        /// combat, as the tables give them (the champion's Stats), one row each, into the list
        /// (a new one when none is given), which the callback gets.
        /// </summary>
        public void GetChampionStatsAfterUpgrade(ChampionVO champion, List<int> materialUniqueIDs, List<UserInterface.Menus.PowerUp.PowerUpStat> stats, Action<List<UserInterface.Menus.PowerUp.PowerUpStat>> callback)
        {
            stats = stats ?? new List<UserInterface.Menus.PowerUp.PowerUpStat>();
            FillChampionStats(champion);
            Game.Stats.MainStats preCombat = champion.championData?.def.PreCombatStats;
            foreach (Game.Stats.Type type in new[] { Game.Stats.Type.Health, Game.Stats.Type.Attack, Game.Stats.Type.Defense, Game.Stats.Type.AttackSpeed, Game.Stats.Type.CritRate, Game.Stats.Type.CritDamage })
            {
                float value = preCombat == null ? 0f : preCombat[type];
                champion.Stats[type] = value;
                stats.Add(new UserInterface.Menus.PowerUp.PowerUpStat { Champion = champion, Stat = new UserInterface.Menus.PowerUp.Stat { type = type, eported_Value = (int)value } });
            }
            callback?.Invoke(stats);
        }

        /// <summary>
        /// The skills a power-up's answer levelled up, as the skill VOs of its hero at their places.
        /// </summary>
        public List<SkillVO> GetSkillUpgrades(PowerUpUserInterfaceRequestResponse response)
        {
            if (response.SkillUps == null || response.HeroDef == null)
                return null;
            ChampionVO champion = new ChampionVO(response.HeroDef) { Root = Root };
            FillChampionSkillVO(champion, response.HeroDef);
            return response.SkillUps.FindAll(position => (int)position < champion.ValidSkills.Count).ConvertAll(position => champion.ValidSkills[(int)position]);
        }

        /// <summary>
        /// Whether the champions shown are older than the profile's (a power-up changed them).
        /// </summary>
        public bool IsDirty { get; set; }

        /// <summary>
        /// The heroes of those unique ids leave every team of the profile (its loadouts).
        /// </summary>
        public void RemoveChampionsFromLoadouts(int[] uniqueIDs)
        {
            if (PlayerProfile.LoadoutInfos == null)
                return;
            foreach (PlayerProfileComponent.Loadout loadout in PlayerProfile.LoadoutInfos.Values)
                loadout.TeamIds?.RemoveAll(id => Array.IndexOf(uniqueIDs, id) >= 0);
        }

        #region Evolve
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Evolve(int targetUniqueID, List<int> materialUniqueIDs, Action<EvolutionUserInterfaceRequestResponse> callback = null)
        {
            PlayerProfile.EvolveHero(targetUniqueID, materialUniqueIDs, callback);
        }
        #endregion

        #region Awakening
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Awaken(int uniqueID, Action<AwakeningUserInterfaceRequestResponse> callback = null)
        {
            PlayerProfile.AwakenHero(uniqueID, callback);
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnsummonChampion(int uniqueID, Action<UnsummonRequestResponse> callback)
        {

        }

        #region SetHeroProperties
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UpdateChampionOptions(int uniqueID, bool isLocked, bool isRep, bool isLending, Action<SetHeroPropertiesResponse> callback)
        {

        }
        
        #endregion
        #endregion 

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugAddChampion(string heroId, Action<UserInterfaceRequestResponse> callback, int amount = -1)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugAddAllHeroes(Action<UserInterfaceRequestResponse> callback)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugAddAllMOBACompatibleHeroes(Action<UserInterfaceRequestResponse> callback)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugAddAwakenedMOBACompatibleHeroes(Action<UserInterfaceRequestResponse> callback)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugRemoveChampionRequest(ChampionVO vo, Action<bool> callback)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugChampionLevelUpRequest(ChampionVO vo, Action<bool> callback)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugChampionMaxLevelRequest(ChampionVO vo, Action<bool> callback)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugChampionStarUpRequest(ChampionVO vo, Action<bool> callback)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugChampionStarDownRequest(ChampionVO vo, Action<bool> callback)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugChampionAwakeRequest(ChampionVO vo, Action<bool> callback)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugChampionMaxSkillRequest(ChampionVO vo, Action<bool> callback)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugChampionMaxStarRequest(ChampionVO vo, Action<bool> callback)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugChampionMaxAllRequest(ChampionVO vo, Action<bool> callback)
        {
            
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugResetLocalProfile()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LockChampionRequest(int uniqueId, bool isLocked, Action<UserInterfaceRequestResponse> callback = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugRemoveChampionAllRequest(ChampionVO champion, Action<bool> onDebugHeroRemoveAllHandler)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugUnlockChampionAllRequest(ChampionVO champion, Action<bool> onDebugHeroUnlockAllHandler)
        {
        }

        #region Gear

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ClearNewGearInfos(int slotIndex = -1)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public void EquipGear(int gearUID, int championUID, Action<UserInterfaceRequestResponse> callback = null)
        {
            PlayerProfile.EquipGear(gearUID, championUID, callback);
        }

        /// <summary>
        /// Puts the player's outfit of that id on the champion of that unique id.
        /// </summary>
        public void EquipOutfit(int championUID, string outfitID, Action<EquipOutfitResponse> callback = null)
        {
            PlayerProfile.EquipOutfit(championUID, outfitID, callback);
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void UnequipGear(int gearUID, int championUID, Action<UserInterfaceRequestResponseUnequipGearStatus> callback = null)
        {
            PlayerProfile.UnequipGear(gearUID, championUID, false, callback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SellGear(int gearUID, Action<UserInterfaceRequestResponse> callback = null)
        {
            PlayerProfile.SellGear(gearUID, callback);
        }

        /// <summary>
        /// Sells each gear of the ids for its price (SellGear); the response tells the currency they
        /// earned. Null when one of them is not sold.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<GearSellResponse> SellFor(List<int> gearUIDs)
        {
            GearSellResponse response = new GearSellResponse();
            foreach (int gearUID in gearUIDs)
            {
                GearInstance gear = PlayerProfile.Gear.Find(item => item.UniqueID == gearUID);
                GearPriceTableData price = PlayerProfile.GetGearSellPrice(gear);
                UserInterfaceRequestResponse sold = null;
                SellGear(gearUID, r => sold = r);
                if (sold.Status != UserInterfaceRequestResponse.RequestStatus.Success)
                {
                    return Task.FromResult<GearSellResponse>(null);
                }
                response.EarnedCurrency += price[gear.Star];
            }
            return Task.FromResult(response);
        }

        /// <summary>
        /// The gear's sell price categories, as the gear data holds them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<List<GearSellPrice>> GetCategories(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            return Task.FromResult(PlayerProfile.GearData?.SellPriceCategories);
        }

        /// <summary>
        /// The player's gear inventory.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<List<GearInstance>> GetInventory()
        {
            return Task.FromResult(PlayerProfile.Gear);
        }

        /// <summary>
        /// The view objects of the heroes the profile owns (GetChampions).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<List<ChampionVO>> GetChampions(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            return Task.FromResult(GetChampions());
        }

        /// <summary>
        /// The icon of each hero the profile owns, from its row of the champions table; a failure
        /// when a hero has no row.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<ChampionIconsResponse> getChampionIcons()
        {
            ChampionIconsResponse response = new ChampionIconsResponse();
            foreach (HeroDef hero in PlayerProfile.Heroes)
            {
                HeroData data = PlayerProfile.GameDatabase.GetHeroDefinition(hero.HeroID);
                if (data == null)
                {
                    response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                }
                else
                {
                    response.Icons[hero.HeroID] = data.IconPath;
                }
            }
            return Task.FromResult(response);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PowerUpGear(int gearUID, Action<GearPowerUpUserInterfaceRequestResponse> callback = null)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void PowerUpGearMultipleTimes(int gearUID, int repetition, Action<List<GearPowerUpUserInterfaceRequestResponse>> callback = null)
        {

        }

        #endregion

        #region Gear Debug

        /// <summary>
        /// This is a get-only auto-property, so it can be assigned only from a constructor or
        /// initializer of this class.
        /// </summary>
        public GameDatabase GameDataBase
        {
            [MethodImpl(MethodImplOptions.NoInlining)] 
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BuildFakeGearInventory(int size)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)] 
        public void DebugAddGear(GearSetData.Type gearSet, int slotIndex, Rarity.Type rarit, int tier = 0)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugAddCustomGear(GearSetData.Type gearSet, int slotIndex, Rarity.Type rarit, int tier, int? zeroBasedLevel, MainStats mainStats, List<SubStats> subStats, Action<UserInterfaceRequestResponse> callback)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugAddRandomGears(int quantity = 10, Action<UserInterfaceRequestResponse> callback = null)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugPowerUpGearRequest(int gearUID, Action<bool> callback)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugFullPowerUpGearRequest(int gearUID, Action<bool> callback)
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DebugRemoveGearRequest(int gearUID, Action<bool> callback)
        {

        }

        #endregion

        #region Methods

        /// <summary>
        /// This property has a setter only, so the list can be supplied from outside but not read
        /// back through it.
        /// </summary>
        public List<string> DebugChampions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The caller's list is stored as the same reference, so later changes to it show
                // through here. Null is accepted and replaces any earlier list.
                _debugChampions = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Destroy()
        {
            // This calls the Bridge teardown. An override that leaves out this call would skip
            // whatever the base class releases.
            base.Destroy();
        }

        /// <summary>
        /// Takes the game's gear data and meta tables for the bridge's internals.
        /// </summary>
        public void InitializeBridge()
        {
            _gearComponent = Ixtarex.Engine.GameApplication.Instance.GameDefinition.GetComponent<GearDataComponent>(true);
            _metaDatabase = Ixtarex.Engine.GameApplication.Instance.GameDefinition.GetComponent<MetaComponent>(true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessMessage(string message)
        {
        }

        /// <summary>
        /// The view object of one reward: its id and amount.
        /// </summary>
        public RewardVO BuildRewardVO(LevelRewardData reward)
        {
            return new RewardVO { Id = reward.Id, Amount = reward.Amount, anchor = reward };
        }

        /// <summary>
        /// The rewards the last opened consumable (a chest) lets the player choose from.
        /// </summary>
        private readonly List<RewardVO> selectableConsumableRewards = new List<RewardVO>();

        /// <summary>
        /// A consumable of that count was opened: what it lets choose from are the rewards of the
        /// player's pending reward choices.
        /// </summary>
        public void ConsumableUpdated(LevelRewardData consumable, int count)
        {
            selectableConsumableRewards.Clear();
            if (Root.Profile?.PendingRewardChoices == null)
                return;
            foreach (PendingRewardChoice choice in Root.Profile.PendingRewardChoices)
                foreach (LevelRewardData reward in choice.RewardsToChoose ?? new List<LevelRewardData>())
                    selectableConsumableRewards.Add(BuildRewardVO(reward));
        }

        public List<RewardVO> SelectableConsumableRewards()
        {
            return new List<RewardVO>(selectableConsumableRewards);
        }

        #endregion

        #region Internals
        /// <summary>
        /// These fields start as null, so any use must allow for them being unset.
        /// </summary>
        GearDataComponent _gearComponent = null;
        MetaComponent _metaDatabase = null;
        
        List<string> _debugChampions = null;
        #endregion
    }
}
