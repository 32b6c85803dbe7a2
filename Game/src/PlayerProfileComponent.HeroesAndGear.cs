using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Util;
using Ixtarex.Templates;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Sequences;
using Ixtarex.OnlinePlatform;
using Game.Tracking;
using System.Threading.Tasks;
using Aspects = Ixtarex.Aspects;
using Connection = Ixtarex.Engine.Connection;

namespace Game
{
    public partial class PlayerProfileComponent : MainProfileComponent
    {
        /// <summary>
        /// The list is neither cleared nor filled, so the caller gets back exactly what it passed
        /// in, and an empty list stays empty.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void GetAllActiveTLEBoost(List<int> activeTLEBoost, PlayerStats.Type type)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void AddAllActiveTLEElementalDungeon()
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void AddAllActiveTLEChampionEvent()
        {
        }

        /// <summary>
        /// The player's profile component: the one created last, null before any is created and
        /// after it is destroyed.
        /// </summary>
        public static PlayerProfileComponent Instance { get; private set; }

        /// <summary>
        /// A class has only one static constructor, and this one assigns nothing. ToggleList and
        /// PerformanceProfileList have no initializer either, so both always read null.
        /// </summary>
        static PlayerProfileComponent()
        {
        }

        /// <summary>
        /// Fields and get-only properties of the instance are not set here. MaxUseableJokerShards
        /// therefore keeps its default of 0 when the object is built through this constructor.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public PlayerProfileComponent()
        {
        }

        /// <summary>
        /// Becomes the Instance, then lets MainProfileComponent set up the profile's loading. The
        /// other overrides of this class also run their base's part.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        protected override void OnCreate()
        {
            Instance = this;
            // The end of a MOBA match, as the match hands it to the profile, gives the match's rewards.
            OnEndMoba += (profile, win) => profile.EndMobaMatch(win ? MissionResult.Status.Success : MissionResult.Status.Failed, false);
            base.OnCreate();
        }

        [Aspects.NoFastBranchingAttribute]
        public override void OnStart()
        {
            base.OnStart();
        }

        [Aspects.NoFastBranchingAttribute]
        public override void OnPostStart()
        {
            base.OnPostStart();
        }

        [Aspects.NoFastBranchingAttribute]
        private void OnPostStartThreaded()
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void InitHeroStat()
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void OnInit()
        {
        }



        [Aspects.NoFastBranchingAttribute]
        private void CheckTowerProgress(DateTime now)
        {
        }

        /// <summary>
        /// Runs the base update (the profile's periodic save). CheckTowerProgress is not called
        /// from here.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public override void OnUpdate()
        {
            base.OnUpdate();
        }

        [Aspects.NoFastBranchingAttribute]
        public void OnLanguageChanged(object sender, EventArgs e)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public override void OnConstantUpdate()
        {
            base.OnConstantUpdate();
        }
    

        /// <summary>
        /// Runs the base Init, then takes the player's standard data from the CRM as it is received.
        /// OnInit and InitHeroStat are not called from here.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        protected override void Init()
        {
            base.Init();
            CrmStandardDataReceivedHandler = Crm_CrmStandardDataReceived;
            if (CRMComponent.Instance != null)
                CRMComponent.Instance.CrmStandardDataReceived += CrmStandardDataReceivedHandler;
        }


        /// <summary>
        /// The TaskCompletionSource is never completed, faulted or cancelled. Any code that awaits
        /// e.Task after raising this event waits forever.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        private void Authentication_WillLinkAccount(object sender, TaskCompletionSource<bool> e)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        private void PlayerProfile_ResumingServer(object sender, Connection e)
        {
        }

        #region Speed Boost

        [Aspects.NoFastBranchingAttribute]
        public void AddPlayerStatBoostModifier(PlayerBoostItem item)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void AddPlayerBoostDailyReward(LevelRewardData item, int durationDays)
        {
        }


        #endregion

        [Aspects.NoFastBranchingAttribute]
        public override void OnStop()
        {
            base.OnStop();
        }

        /// <summary>
        /// Stops being the Instance and lets the base detach its handlers.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        protected override void OnDestroy()
        {
            if (Instance == this)
                Instance = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Property-change notifications go on to the base (which stores the value in the
        /// profile's section).
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// A null or empty dictionary is accepted, and no currency changes whatever it holds.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void AddCurrencies(Dictionary<string, int> currencies, IncomeSource source)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void ResetEnergy(string id)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void ResetEnergy(string id, int quantity)
        {
        }

        /// <summary>
        /// Adds the quantity to the player's energy of that id (from now on) and tells the
        /// OnEnergyChanged listeners where it came from. source, lvlType, mission and scenario are
        /// passed on to them; canOverflow is not read (no energy cap is kept in the profile).
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void AddEnergy(string id, int quantity, SpendAction action, IncomeSource source, LevelType lvlType, string mission, string scenario, bool canOverflow = false)
        {
            if (energies == null)
                energies = new Dictionary<string, EnergyData>();
            EnergyData energy;
            int amount = energies.TryGetValue(id, out energy) ? energy.LastUpdatedAmount : 0;
            energies[id] = new EnergyData(amount + quantity, DateTime.UtcNow);
            OnPropertyChanged(nameof(Energies));
            OnEnergyChanged?.Invoke(this, new EnergyChangedEventArgs { ChangedEnergy = id, Delta = quantity, Action = action, Source = source, LvlType = lvlType, Mission = mission, Scenario = scenario });
        }

        [Aspects.NoFastBranchingAttribute]
        public void ApplyPlayername()
        {
        }

        #region Gear

        [Aspects.NoFastBranchingAttribute]
        public void EnsureServerOrClientOffline()
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void SkipTime(int seconds)
        {
        }

        /// <summary>
        /// The last unique id given to an item of the player's inventory (a hero or a gear); saved
        /// with the profile, so a later start goes on from it.
        /// </summary>
        public int InventoryInstanceGenerator
        {
            get { return inventoryInstanceGenerator; }
            [Aspects.NoFastBranchingAttribute]
            set { inventoryInstanceGenerator = value; OnPropertyChanged(nameof(InventoryInstanceGenerator)); }
        }

        int inventoryInstanceGenerator;

        [Aspects.NoFastBranchingAttribute]
        public void AddGear(GearInstance gearInstance)
        {
            if (Gear == null)
                Gear = new List<GearInstance>();
            gearInstance.UniqueID = ++InventoryInstanceGenerator;
            Gear.Add(gearInstance);
            gearInstance.PropertyChanged += Gear_PropertyChanged;
            AddDirtyObject(gearInstance);
        }

        [Aspects.NoFastBranchingAttribute]
        public void AddGear(GearSetData.Type gearSet, GearStatsType mainStatsType, int slotIndex, int star, Rarity.Type rarity)
        {
        }
        #endregion

        /// <summary>
        /// Raised with each hero the player acquires (AcquireHero); the handlers are kept in
        /// AddHeroCallback.
        /// </summary>
        public event AddHeroDelegate OnAddHero
        {
            [Aspects.NoFastBranchingAttribute]
            add { AddHeroCallback += value; }
            [Aspects.NoFastBranchingAttribute]
            remove { AddHeroCallback -= value; }
        }

        [Aspects.NoFastBranchingAttribute]
        private static void SetDefaultSkillups(HeroData data, HeroDef newHero)
        {
        }

        /// <summary>
        /// None of the SetLoadout overloads stores the loadout under the given name.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        internal void SetLoadout(string name, Loadout loadout)
        {
            PostPlayerLoadout?.Invoke(this);
        }

        [Aspects.NoFastBranchingAttribute]
        internal void SetLoadout(string name, List<int> loadout, string friendFedId, int leaderTraitIdx)
        {
            PostPlayerLoadout?.Invoke(this);
        }

        [Aspects.NoFastBranchingAttribute]
        internal void SetLoadout(string name, List<HeroDef> loadout, string friendFedId, int leaderTraitIdx)
        {
            PostPlayerLoadout?.Invoke(this);
        }

        /// <summary>
        /// Called with the profile after each SetLoadout (the battle-rating leaderboard listens).
        /// </summary>
        public Action<PlayerProfileComponent> PostPlayerLoadout;

        /// <summary>
        /// The reply of a loadout save: Status 1 once the loadout is kept.
        /// </summary>
        public class SaveLoadoutResponse
        {
            public int Status;
        }

        /// <summary>
        /// The arena's defence team as the profile keeps it; an empty team with no leader when none
        /// was saved.
        /// </summary>
        public Loadout GetDefenseLoadout()
        {
            return LoadoutInfos?.GetValueOrDefault(ArenaDefenseLoadoutParamName) ?? new Loadout { TeamIds = new List<int>(), LeaderTraitIdx = -1 };
        }

        /// <summary>
        /// Keeps the team (the heroes' unique ids) as the loadout of that game mode, to be saved
        /// with the profile, and calls back once it is kept.
        /// </summary>
        public void SaveLoadoutRequest(string gameMode, List<int> loadout, Action<SaveLoadoutResponse> callback)
        {
            if (LoadoutInfos == null)
                LoadoutInfos = new Dictionary<string, Loadout>();
            LoadoutInfos[gameMode] = new Loadout { TeamIds = loadout };
            SetLoadout(gameMode, loadout, null, 0);
            OnPropertyChanged(nameof(LoadoutInfos));
            callback?.Invoke(new SaveLoadoutResponse { Status = 1 });
        }

        /// <summary>
        /// The heroes' state is stored again with the profile (after a loadout change).
        /// </summary>
        public void RequestHeroesStateDataStorage()
        {
            OnPropertyChanged(nameof(Heroes));
        }

        /// <summary>
        /// The player's soft currency (gold), kept in the currencies under Currencies.Soft; the
        /// profile's section keeps it under this name and in Currencies (both saved and read back).
        /// </summary>
        public int Gold
        {
            get
            {
                int amount;
                return currencies != null && currencies.TryGetValue(Game.Currencies.Soft, out amount) ? amount : 0;
            }
            set
            {
                if (currencies == null)
                    currencies = new Dictionary<string, int>();
                currencies[Game.Currencies.Soft] = value;
                OnPropertyChanged(nameof(Gold));
                OnPropertyChanged(nameof(Currencies));
            }
        }

        /// <summary>
        /// The localization id and the icon of a wallet currency, as the game definition's
        /// MetaComponent defines it (null for a currency it doesn't know).
        /// </summary>
        public string GetWalletCurrencyLocId(string id)
        {
            MetaComponent meta = metaComponent ?? (metaComponent = GameObject.GetComponent<MetaComponent>());
            return meta?.GetCurrency(id)?.LocId;
        }

        public string GetWalletCurrencyLocIcon(string id)
        {
            MetaComponent meta = metaComponent ?? (metaComponent = GameObject.GetComponent<MetaComponent>());
            return meta?.GetCurrency(id)?.EffectiveIconPath;
        }

        /// <summary>
        /// The icon path of a wallet currency and the shop pack offered when it runs short (its
        /// not-enough-currency pack), as the game definition's MetaComponent defines them (null
        /// for a currency it doesn't know).
        /// </summary>
        public string GetWalletCurrencyPath(string id)
        {
            MetaComponent meta = metaComponent ?? (metaComponent = GameObject.GetComponent<MetaComponent>());
            return meta?.GetCurrency(id)?.Get2DIcon();
        }

        public string GetWalletCurrencyNECPackId(string id)
        {
            MetaComponent meta = metaComponent ?? (metaComponent = GameObject.GetComponent<MetaComponent>());
            return meta?.GetCurrency(id)?.NECPackId;
        }

        /// <summary>
        /// The hero gains that experience and, while it holds what its level needs for the next
        /// (the game definition's MetaComponent tells), takes the next level with the rest (the
        /// OnHeroLevelUp listeners are told); the hero is kept for saving, and the OnHeroAddedXP
        /// listeners are told unless sendEvent is false.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void AddHeroXP(HeroDef hero, int xpReward, bool sendEvent = true)
        {
            if (hero == null)
                return;
            hero.XP += xpReward;
            MetaComponent meta = metaComponent ?? (metaComponent = GameObject.GetComponent<MetaComponent>());
            int needed;
            while (meta != null && (needed = meta.GetHeroXpToNextLevel(hero.Star, hero.Level)) > 0 && hero.XP >= needed)
            {
                int oldLevel = hero.Level;
                hero.XP -= needed;
                hero.SetLevel(meta, oldLevel + 1);
                OnHeroLevelUp?.Invoke(this, new HeroLevelUpEventArgs { Hero = hero, OldLevel = oldLevel, NewLevel = hero.Level, Profile = this });
            }
            AddDirtyObject(hero);
            if (sendEvent)
                OnHeroAddedXP?.Invoke(this, new HeroAddXPEventArgs { Hero = hero, AddedXP = xpReward });
        }

        [Aspects.NoFastBranchingAttribute]
        public void AddXP(GearInstance gear, int xpReward)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void AddLevel(GearInstance gear, int level)
        {
        }

        /// <summary>
        /// The player gains that experience and, while it holds what the level needs for the next
        /// (the game definition's MetaComponent tells), takes the next level with the rest (the
        /// OnPlayerLevelUp listeners are told).
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void AddPlayerXP(int exp)
        {
            XP += exp;
            MetaComponent meta = metaComponent ?? (metaComponent = GameObject.GetComponent<MetaComponent>());
            int needed;
            while (meta != null && (needed = meta.GetPlayerXpToNextLevel(Level)) > 0 && XP >= needed)
            {
                int oldLevel = Level;
                XP -= needed;
                Level = oldLevel + 1;
                OnPlayerLevelUp?.Invoke(this, new PlayerLevelUpEventArgs { OldLevel = oldLevel, NewLevel = Level, FedID = FedId.FormattedCredential });
            }
            OnPropertyChanged(nameof(XP));
            OnPropertyChanged(nameof(Level));
        }

        public event GenericAchievementDelegate OnGenericAchievement
        {
            [Aspects.NoFastBranchingAttribute]
            add { GenericAchievementCallback += value; }
            [Aspects.NoFastBranchingAttribute]
            remove { GenericAchievementCallback -= value; }
        }

        [Aspects.NoFastBranchingAttribute]
        protected void UpdateChampionGear(GearInstance ri)
        {
        }

        public event EventHandler<InteractionItemEventArgs> InteractionItemEvent
        {
            [Aspects.NoFastBranchingAttribute]
            add { }
            [Aspects.NoFastBranchingAttribute]
            remove { }
        }
        public event EventHandler<CharacterOptionsEventArgs> CharacterOptionsEvent
        {
            [Aspects.NoFastBranchingAttribute]
            add { }
            [Aspects.NoFastBranchingAttribute]
            remove { }
        }

        /// <summary>
        /// The player's hero of that id takes its next star at the cost the game definition's
        /// MetaComponent gives for that star: its currency, and the player's other unlocked heroes
        /// given as materials, as many of each star as it asks (they leave the collection). The
        /// optional callback gets Success, else Failure with the reason.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void EvolveHero(int heroToPowerUpUID, List<int> materialHeroesUID, Action<EvolutionUserInterfaceRequestResponse> callback = null)
        {
            EvolutionUserInterfaceRequestResponse response = new EvolutionUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
            HeroDef hero = _FindHeroByUID(heroToPowerUpUID);
            List<HeroDef> materials = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(materialHeroesUID, _FindHeroByUID)));
            MetaComponent meta = metaComponent ?? (metaComponent = GameObject.GetComponent<MetaComponent>());
            EvolutionCostData cost = hero == null || meta == null ? null : meta.GetEvolutionCost(hero.Star + 1);
            int[] required = cost == null ? null : new[] { cost.NumChampionsStar1, cost.NumChampionsStar2, cost.NumChampionsStar3, cost.NumChampionsStar4, cost.NumChampionsStar5 };
            if (hero == null || materials.Contains(null) || materials.Contains(hero) || materials.Count != materialHeroesUID.Count)
                response.SubStatus = EvolutionStatus.NotEnoughMaterial;
            else if (cost == null)
                response.SubStatus = EvolutionStatus.MaxStarReached;
            else if (GetCurrencyAmount(cost.CurrencyId) < cost.CurrencyQty)
                response.SubStatus = EvolutionStatus.NotEnoughCurrency;
            else if (materials.Exists(material => material.IsLocked))
                response.SubStatus = EvolutionStatus.MaterialLocked;
            else if (materials.Count != System.Linq.Enumerable.Sum(required) || materials.Exists(material => material.Star >= required.Length || materials.FindAll(m => m.Star == material.Star).Count != required[material.Star]))
                response.SubStatus = EvolutionStatus.NotEnoughMaterial;
            else
            {
                AddCurrency(cost.CurrencyId, -cost.CurrencyQty, IncomeSource.Shop);
                foreach (HeroDef material in materials)
                    Heroes.Remove(material);
                hero.Star++;
                hero.SetLevel(meta, hero.Level);
                AddDirtyObject(hero);
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                response.SubStatus = EvolutionStatus.Success;
                response.HeroDef = hero;
                EvolveHeroCallback?.Invoke(this, hero, response.SkillUps == null ? 0 : response.SkillUps.Count);
            }
            callback?.Invoke(response);
        }

        public event EvolveHeroDelegate OnEvolveHero
        {
            [Aspects.NoFastBranchingAttribute]
            add { EvolveHeroCallback += value; }
            [Aspects.NoFastBranchingAttribute]
            remove { EvolveHeroCallback -= value; }
        }
        public event PowerUpHeroDelegate OnPowerUpHero
        {
            [Aspects.NoFastBranchingAttribute]
            add { }
            [Aspects.NoFastBranchingAttribute]
            remove { }
        }

        /// <summary>
        /// The player's hero of that id takes the experience its material heroes give (each by the
        /// power-up table its champion names, at its star) for the gold the game definition's
        /// MetaComponent asks at the hero's star and level; the materials, the player's other
        /// unlocked heroes, leave the collection. The optional callback gets Success with the
        /// hero, else Failure.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void PowerUpHero(int heroToPowerUpUID, List<int> materialHeroesUID, Action<PowerUpUserInterfaceRequestResponse> callback = null)
        {
            PowerUpUserInterfaceRequestResponse response = new PowerUpUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
            HeroDef hero = _FindHeroByUID(heroToPowerUpUID);
            List<HeroDef> materials = System.Linq.Enumerable.ToList(System.Linq.Enumerable.Distinct(System.Linq.Enumerable.Select(materialHeroesUID, _FindHeroByUID)));
            MetaComponent meta = metaComponent ?? (metaComponent = GameObject.GetComponent<MetaComponent>());
            int cost = hero == null || meta == null ? -1 : meta.GetHeroPowerUpCost(hero.Star, hero.Level);
            if (materials.Count > 0 && !materials.Contains(null) && !materials.Contains(hero) && materials.Count == materialHeroesUID.Count
                && !materials.Exists(material => material.IsLocked) && cost >= 0 && Gold >= cost)
            {
                AddCurrency(Game.Currencies.Soft, -cost, IncomeSource.Shop);
                int xp = 0;
                foreach (HeroDef material in materials)
                {
                    xp += meta.GetPowerUpXp(GameDatabase.GetHeroDefinition(material.HeroID)?.PowerUpXPTable, material.Star);
                    Heroes.Remove(material);
                }
                AddHeroXP(hero, xp);
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                response.HeroDef = hero;
                response.SkillUps = new List<SkillComponent.SkillHudPositionId>();
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// The callback is never invoked, so a caller that waits on it to continue a UI flow will
        /// not continue.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void PowerUpGear(int gearToPowerupUID, Action<GearPowerUpUserInterfaceRequestResponse> callback)
        {
        }

        /// <summary>
        /// The repetition count is unused, and no list of responses is built or returned through
        /// the callback.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void PowerUpGearMultipleTimes(int gearToPowerupUID, int repetition, Action<List<GearPowerUpUserInterfaceRequestResponse>> callback)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void PowerUpGearWithMaterial(int gearToPowerupUID, List<int> materialIds, Action<GearPowerUpUserInterfaceRequestResponse> callback)
        {
        }

        public event EventHandler<InteractionGearEventArgs> InteractionGearEvent
        {
            [Aspects.NoFastBranchingAttribute]
            add { }
            [Aspects.NoFastBranchingAttribute]
            remove { }
        }
        public event PowerUpGearDelegate OnPowerUpGear
        {
            [Aspects.NoFastBranchingAttribute]
            add { }
            [Aspects.NoFastBranchingAttribute]
            remove { }
        }

        [Aspects.NoFastBranchingAttribute]
        private void PowerUp(GearInstance gear)
        {

        }

        [Aspects.NoFastBranchingAttribute]
        public void PowerUpSkill(HeroDef hero, string skillPosition)
        {
        }

        /// <summary>
        /// The player's hero of that id is awakened for the costs its row of the champions table
        /// names: each of its awakening essences (a currency, AwakeningEssenceIDs) in its amount
        /// (AwakeningEssenceAmounts). The callback gets Success with the awakened hero, else
        /// Failure with the reason (CannotAwaken, AlreadyAwakened, NotEnoughCurrency).
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void AwakenHero(int heroToAwakenUID, Action<AwakeningUserInterfaceRequestResponse> callback)
        {
            AwakeningUserInterfaceRequestResponse response = new AwakeningUserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
            HeroDef hero = _FindHeroByUID(heroToAwakenUID);
            HeroData data = hero == null ? null : System.Linq.Enumerable.FirstOrDefault(GameDatabase.Heroes, row => row.HeroID == hero.HeroID);
            List<string> essences = data == null || data.AwakeningEssenceIDs == null ? new List<string>() : data.AwakeningEssenceIDs;
            if (data != null && data.Awakened)
                response.SubStatus = AwakeningStatus.AlreadyAwakened;
            else if (data == null || !data.CanBeAwakened)
                response.SubStatus = AwakeningStatus.CannotAwaken;
            else if (essences.Exists(id => GetCurrencyAmount(id) < data.AwakeningEssenceAmounts[essences.IndexOf(id)]))
                response.SubStatus = AwakeningStatus.NotEnoughCurrency;
            else
            {
                for (int i = 0; i < essences.Count; ++i)
                    AddCurrency(essences[i], -data.AwakeningEssenceAmounts[i], IncomeSource.Shop);
                AwakenHero(hero);
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
                response.SubStatus = AwakeningStatus.Success;
                response.NewHero = hero;
            }
            callback?.Invoke(response);
        }

        public event AwakenHeroDelegate OnAwakenHero
        {
            [Aspects.NoFastBranchingAttribute]
            add { AwakenHeroCallback += value; }
            [Aspects.NoFastBranchingAttribute]
            remove { AwakenHeroCallback -= value; }
        }
        /// <summary>
        /// This private overload takes a HeroDef, unlike the public overload, which takes a UID and
        /// a callback. The hero takes the awakened form of its family (the champions table's row
        /// of that Family marked Awakened), keeping its un-awakened form; its collection entry
        /// notes the awakened champion and when it was obtained; the OnAwakenHero listeners are told.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        private void AwakenHero(HeroDef hero)
        {
            string family = System.Linq.Enumerable.First(GameDatabase.Heroes, row => row.HeroID == hero.HeroID).Family;
            HeroData awakened = System.Linq.Enumerable.First(GameDatabase.Heroes, row => row.Awakened && row.Family == family);
            hero.UnawakenedHeroDef = new HeroDef { HeroID = hero.HeroID, Element = hero.Element };
            hero.HeroID = awakened.HeroID;
            HeroCollectionInfo info;
            if (HeroCollection != null && HeroCollection.TryGetValue(hero.Element, out info))
            {
                info.ChampionHeroId = hero.HeroID;
                info.ObtainedAwakened = DateTime.Now;
            }
            AddDirtyObject(hero);
            AwakenHeroCallback?.Invoke(this, hero);
        }

        /// <summary>
        /// Puts the player's gear of that id on the player's hero of that id, in the gear's slot (the
        /// hero that wore it takes it off, the gear the hero wore in that slot is unassigned); the
        /// listeners and the optional callback get the response, Failure when either is not the
        /// player's.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void EquipGear(int gearUID, int heroUID, Action<UserInterfaceRequestResponse> callback = null)
        {
            UserInterfaceRequestResponse response = new UserInterfaceRequestResponse();
            GearInstance gearInstance = _FindGearByUID(gearUID);
            HeroDef hero = _FindHeroByUID(heroUID);
            if (gearInstance == null || hero == null)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                callback?.Invoke(response);
                return;
            }

            HeroDef previousHero = gearInstance.HeroUniqueID != heroUID ? _FindHeroByUID(gearInstance.HeroUniqueID) : null;
            if (previousHero != null)
                ((IGearSetter)previousHero).SetGear(gearInstance.SlotIndex, null);
            if (hero.Gear != null)
            {
                foreach (GearInstance worn in System.Linq.Enumerable.Where(hero.Gear, g => g != null && g != gearInstance && g.SlotIndex == gearInstance.SlotIndex))
                    worn.HeroUniqueID = GearInstance.HERO_UNASSIGNED;
            }
            ((IGearSetter)hero).SetGear(gearInstance.SlotIndex, gearInstance);
            gearInstance.HeroUniqueID = heroUID;
            AddDirtyObject(hero);
            AddDirtyObject(gearInstance);

            response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            GearEquipHandler?.Invoke(this, new EquipGearEventArgs(gearUID, heroUID, response));
            GearEquipCallback?.Invoke(this, gearInstance);
            callback?.Invoke(response);
        }

        public event EventHandler<EquipGearEventArgs> EquipGearEvent
        {
            [Aspects.NoFastBranchingAttribute]
            add { GearEquipHandler += value; }
            [Aspects.NoFastBranchingAttribute]
            remove { GearEquipHandler -= value; }
        }
        public event EquipGearDelegate OnEquipGear
        {
            [Aspects.NoFastBranchingAttribute]
            add { GearEquipCallback += value; }
            [Aspects.NoFastBranchingAttribute]
            remove { GearEquipCallback -= value; }
        }

        public event NewGearSetEvent NewGearSet
        {
            [Aspects.NoFastBranchingAttribute]
            add { }
            [Aspects.NoFastBranchingAttribute]
            remove { }
        }
        public event MilestoneCompletedEvent MilestoneCompleted
        {
            [Aspects.NoFastBranchingAttribute]
            add { }
            [Aspects.NoFastBranchingAttribute]
            remove { }
        }

        /// <summary>
        /// Takes the player's gear of that id off the player's hero of that id (the gear is
        /// unassigned); Failure when either is not the player's or the hero does not wear it.
        /// isSellUnequip does not change the outcome.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void UnequipGear(int gearUID, int heroUID, bool isSellUnequip, Action<UserInterfaceRequestResponseUnequipGearStatus> callback = null)
        {
            UserInterfaceRequestResponseUnequipGearStatus response = new UserInterfaceRequestResponseUnequipGearStatus();
            GearInstance gearInstance = _FindGearByUID(gearUID);
            HeroDef hero = _FindHeroByUID(heroUID);
            if (gearInstance == null || hero == null || gearInstance.HeroUniqueID != heroUID)
            {
                response.Status = UserInterfaceRequestResponse.RequestStatus.Failure;
                callback?.Invoke(response);
                return;
            }

            ((IGearSetter)hero).SetGear(gearInstance.SlotIndex, null);
            gearInstance.HeroUniqueID = GearInstance.HERO_UNASSIGNED;
            AddDirtyObject(hero);
            AddDirtyObject(gearInstance);
            response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            callback?.Invoke(response);
        }

        /// <summary>
        /// The player's gear of that id leaves the inventory (taken off the hero that wears it
        /// first) for its price: the game's sell price row of its level (GearData.SellPriceList),
        /// at its star, in that row's currency. Failure when the gear is not the player's or its
        /// level has no price.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void SellGear(int gearUID, Action<UserInterfaceRequestResponse> callback)
        {
            UserInterfaceRequestResponse response = new UserInterfaceRequestResponse { Status = UserInterfaceRequestResponse.RequestStatus.Failure };
            GearInstance gearInstance = _FindGearByUID(gearUID);
            GearPriceTableData price = GetGearSellPrice(gearInstance);
            if (price != null)
            {
                if (gearInstance.HeroUniqueID != GearInstance.HERO_UNASSIGNED)
                    UnequipGear(gearUID, gearInstance.HeroUniqueID, true);
                Gear.Remove(gearInstance);
                gearInstance.PropertyChanged -= Gear_PropertyChanged;
                AddDirtyObject(gearInstance);
                AddCurrency(price.CurrencyId, price[gearInstance.Star], IncomeSource.Shop);
                response.Status = UserInterfaceRequestResponse.RequestStatus.Success;
            }
            callback?.Invoke(response);
        }

        /// <summary>
        /// The game's sell price row of the gear's level (GearData.SellPriceList): null for no gear
        /// or a level with no price.
        /// </summary>
        public GearPriceTableData GetGearSellPrice(GearInstance gearInstance)
        {
            return gearInstance == null || GearData == null || GearData.SellPriceList == null ? null : GearData.SellPriceList.Find(row => row.Level == gearInstance.Level);
        }

        [Aspects.NoFastBranchingAttribute]
        public void SetGearMainStat(GearInstance gear)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void ResetSkillLockValues()
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void SetSkillLockValues(int heroID, int values)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void SetSkillLocked(int heroID, SkillComponent.SkillHudPositionId skillIndex, bool locked)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        private void HeroDefChanged(object sender, EventArgs e)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void ForceSynchronizationForClientProfile(Ixtarex.OnlinePlatform.Credential fedId)
        {
        }

        /// <summary>
        /// Write-only. The value passed by DebugSetMatcher is not stored.
        /// </summary>
        public bool ForceMatcher
        {
            [Aspects.NoFastBranchingAttribute]
            set { }
        }

        /// <summary>
        /// This property is always null, because its only chance of assignment was the empty static
        /// constructor.
        /// </summary>
        public static Dictionary<string, object> ToggleList
        {
            [Aspects.NoFastBranchingAttribute]
            get;
        }

        public static Dictionary<string, object> PerformanceProfileList
        {
            [Aspects.NoFastBranchingAttribute]
            get;
        }

        /// <summary>
        /// The string "ToggleList" refers to the static property of that name, so renaming one
        /// means renaming the other.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        [global::Ixtarex.Engine.UI.Diagnostics.Debug("Matchmaking")]
        public static void DebugSetMatcher([global::Ixtarex.Engine.UI.Diagnostics.DebugMethodParamAttribute("ToggleList")] bool value)
        {
        }

        /// <summary>
        /// "PerformanceProfileList" refers to the static property of that name by string, and that
        /// property is always null.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        [global::Ixtarex.Engine.UI.Diagnostics.Debug("Performance")]
        public static void DebugSetProfile([global::Ixtarex.Engine.UI.Diagnostics.DebugMethodParamAttribute("PerformanceProfileList")] global::Ixtarex.Engine.LegacyPerformanceProfileComponent.Generation generation)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        [global::Ixtarex.Engine.UI.Diagnostics.Debug("Performance")]
        public static void DebugSetFPSLimiter([global::Ixtarex.Engine.UI.Diagnostics.DebugMethodParamAttribute("ToggleList")] bool value)
        {
        }

        /// <summary>
        /// op and x are unused. The six Add/Sub helpers below leave the birthdate unchanged as
        /// well.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public static void DebugUserBirthdate(string op, int x)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        [global::Ixtarex.Engine.UI.Diagnostics.Debug("User")]
        public static void DebugUserBirthdateAddDay()
        {
        }

        [Aspects.NoFastBranchingAttribute]
        [global::Ixtarex.Engine.UI.Diagnostics.Debug("User")]
        public static void DebugUserBirthdateSubDay()
        {
        }

        [Aspects.NoFastBranchingAttribute]
        [global::Ixtarex.Engine.UI.Diagnostics.Debug("User")]
        public static void DebugUserBirthdateAddMonth()
        {
        }

        [Aspects.NoFastBranchingAttribute]
        [global::Ixtarex.Engine.UI.Diagnostics.Debug("User")]
        public static void DebugUserBirthdateSubMonth()
        {
        }

        [Aspects.NoFastBranchingAttribute]
        [global::Ixtarex.Engine.UI.Diagnostics.Debug("User")]
        public static void DebugUserBirthdateAddYear()
        {
        }

        [Aspects.NoFastBranchingAttribute]
        [global::Ixtarex.Engine.UI.Diagnostics.Debug("User")]
        public static void DebugUserBirthdateSubYear()
        {
        }

        /// <summary>
        /// Browsable(false) hides this property from designer and property-grid views. The list
        /// assigned to it is not kept.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        public List<LevelRewardData> EarningsToTrack
        {
            [Aspects.NoFastBranchingAttribute]
            set { }
        }

        public List<ShopItem> EarningsShopToTrack
        {
            [Aspects.NoFastBranchingAttribute]
            set { }
        }

        [System.ComponentModel.Browsable(false)]
        public List<CurrencySpentArgs> SpendingsToTrack
        {
            [Aspects.NoFastBranchingAttribute]
            set { }
        }

        /// <summary>
        /// Assignments to this flag are discarded, and with no getter it cannot be read back.
        /// </summary>
        [SyncReliable]
        public bool IsTrackingReady
        {
            [Aspects.NoFastBranchingAttribute]
            set { }
        }

        /// <summary>
        /// The player's currencies (amount by currency id), their limits and energies, kept in
        /// the profile's fields.
        /// </summary>
        [SyncReliable]
        [TemplateIgnore]
        protected Dictionary<string, int> Currencies
        {
            get { return currencies; }
            [Aspects.NoFastBranchingAttribute]
            set { currencies = value; }
        }

        [SyncReliable]
        [TemplateIgnore]
        private Dictionary<string, CurrencyLimit> CurrencyLimits
        {
            get { return currencyLimits; }
            [Aspects.NoFastBranchingAttribute]
            set { currencyLimits = value; }
        }

        Dictionary<string, CurrencyLimit> mobaCurrencyLimits;

        [SyncReliable]
        [TemplateIgnore]
        public Dictionary<string, CurrencyLimit> MOBACurrencyLimits
        {
            get { return mobaCurrencyLimits; }
            [Aspects.NoFastBranchingAttribute]
            set { mobaCurrencyLimits = value; }
        }

        [SyncReliable]
        [TemplateIgnore]
        protected Dictionary<string, EnergyData> Energies
        {
            get { return energies; }
            [Aspects.NoFastBranchingAttribute]
            set { energies = value; }
        }

        public event EventHandler<CurrencyReceivedArgs> OnCurrencyReceived
        {
            [Aspects.NoFastBranchingAttribute]
            add { CurrencyReceivedEvent += value; }
            [Aspects.NoFastBranchingAttribute]
            remove { CurrencyReceivedEvent -= value; }
        }
        public event EventHandler<CurrencySpentArgs> OnCurrencySpent
        {
            [Aspects.NoFastBranchingAttribute]
            add { CurrencySpentEvent += value; }
            [Aspects.NoFastBranchingAttribute]
            remove { CurrencySpentEvent -= value; }
        }



        /// <summary>
        /// The debug flag changes nothing; quantity is added to the player's amount of that currency
        /// (a negative quantity takes it away); the OnCurrencyChanged listeners are told the old and
        /// new amounts, the OnCurrencyReceived (a gain) or OnCurrencySpent (a loss) ones the quantity.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void AddCurrency(string id, int quantity, IncomeSource source, bool debug = false)
        {
            if (currencies == null)
                currencies = new Dictionary<string, int>();
            int oldAmount = GetCurrencyAmount(id);
            currencies[id] = oldAmount + quantity;
            OnCurrencyChanged?.Invoke(this, new CurrencyChangedEventArgs { ChangedCurrency = id, OldAmount = oldAmount, NewAmount = currencies[id] });
            if (id == Game.Currencies.Soft)
                OnPropertyChanged(nameof(Gold));
            OnPropertyChanged(nameof(Currencies));
            if (quantity > 0)
                CurrencyReceivedEvent?.Invoke(this, new CurrencyReceivedArgs { Id = id, Quantity = quantity, Source = source });
            else if (quantity < 0)
                CurrencySpentEvent?.Invoke(this, new CurrencySpentArgs { Id = id, Quantity = -quantity });
        }

        /// <summary>
        /// The player's amount of that currency (0 when the player has none).
        /// </summary>
        public int GetCurrencyAmount(string id)
        {
            int amount;
            return currencies != null && currencies.TryGetValue(id, out amount) ? amount : 0;
        }

        /// <summary>
        /// The player's energy of that id, as last updated (0 for an energy the player never had).
        /// </summary>
        public int GetEnergyAmount(string id)
        {
            EnergyData energy;
            return energies != null && energies.TryGetValue(id, out energy) ? energy.LastUpdatedAmount : 0;
        }

        [Aspects.NoFastBranchingAttribute]
        public void ResetAllCurrencies()
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void ResetCurrency(string id, int amount)
        {
        }

        /// <summary>
        /// amount is passed by ref but never written, so the caller's value comes back unchanged,
        /// even when it exceeds a limit.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void CheckCurrencyLimit(string currencyId, ref int amount)
        {
        }

        #region shards
        [SyncReliable]
        [TemplateIgnore]
        protected Dictionary<string, int> Shards
        {
            [Aspects.NoFastBranchingAttribute]
            set
            {
                shards = value;
                HeroUnlockFragmentsChanged?.Invoke(this);
            }
        }

        /// <summary>
        /// Raised (with the profile) when the player's shards change, so the heroes whose
        /// fragments the player holds may change.
        /// </summary>
        public event Action<object> HeroUnlockFragmentsChanged;

        /// <summary>
        /// Calls the action for each hero the player holds fragments (shards) of without owning
        /// the hero: a shard is filed under its hero's id.
        /// </summary>
        public void ForAllUnlockedFragments(Action<HeroDef> action)
        {
            if (shards == null)
                return;
            foreach (KeyValuePair<string, int> shard in shards)
            {
                if (shard.Value <= 0 || (Heroes != null && Heroes.Exists(hero => hero.HeroID == shard.Key)))
                    continue;
                HeroData heroData = GameDatabase != null ? System.Linq.Enumerable.FirstOrDefault(GameDatabase.Heroes, data => data.Name == shard.Key) : null;
                action(heroData != null ? heroData.HeroDef : new HeroDef { HeroID = shard.Key });
            }
        }

        /// <summary>
        /// Adds the quantity (negative to remove) to the player's shards of that id; the shards are
        /// set anew, so they are synchronized and HeroUnlockFragmentsChanged is raised.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void AddShard(string id, int quantity, IncomeSource source)
        {
            Dictionary<string, int> updated = shards != null ? new Dictionary<string, int>(shards) : new Dictionary<string, int>();
            updated[id] = updated.GetValueOrDefault(id) + quantity;
            Shards = updated;
        }

        /// <summary>
        /// This is a get-only auto-property with no initializer, so only a constructor can set it.
        /// </summary>
        public int MaxUseableJokerShards
        {
            [Aspects.NoFastBranchingAttribute]
            get;
        }
        #endregion

        [TemplateIgnore]
        private int DebugOperationCount
        {
            [Aspects.NoFastBranchingAttribute]
            set { }
        }

        [Aspects.NoFastBranchingAttribute]
        public void TestGacha(string gachaId, int count, Action<GachaTest> callback = null)
        {
        }

        /// <summary>
        /// The kind of chest being received; read from outside, set only inside the class.
        /// </summary>
        public RandomLootType DebugRandomLootType
        {
            get { return currentlyReceivingChestOfType; }
            [Aspects.NoFastBranchingAttribute]
            private set { currentlyReceivingChestOfType = value; }
        }

        /// <summary>
        /// The callback is never invoked, so no success or failure is ever reported to the caller.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void DebugSkipProgressionTo(LevelType lt, int scenario, int mission, Difficulty diff = Difficulty.Normal, Action<bool> callback = null)
        {
        }


        [Aspects.NoFastBranchingAttribute]
        public void Debug_HeroAction(int heroId, DebugHeroAction action, Action<bool> callback = null)
        {
        }

        [Aspects.NoFastBranchingAttribute]
        public void Debug_GearAction(int gearId, DebugGearAction action, Action<bool> callback = null)
        {
        }

        /// <summary>
        /// The callback is optional, and no gear is created here for any rarity, star or slot.
        /// </summary>
        [Aspects.NoFastBranchingAttribute]
        public void DebugAddGear(GearSetData.Type gearSet, int slotIndex, int star, Rarity.Type rarity, Action<UserInterfaceRequestResponse> callback = null)
        {
        }
    }

    /// <summary>
    /// Spends from a player's currencies (PlayerProfileComponent.Currency).
    /// </summary>
    public static class CurrencySpending
    {
        /// <summary>
        /// Takes the cost from the player the currency is of, when the player holds that much of it;
        /// false, with nothing taken, when the player holds less. The area, category, action and
        /// name say what the currency is spent on, as the analytics name it.
        /// </summary>
        public static bool Spend(this MainProfileComponent.Currency currency, AnalyticEvent.EventArea area, string category, string action, string name, CurrencyCost cost)
        {
            PlayerProfileComponent profile = (PlayerProfileComponent)currency.Profile;
            if (profile.GetCurrencyAmount(cost.Id) < cost.Amount)
            {
                Ixtarex.Log.Info($"{area} {category} {action} {name}: {cost.Amount} {cost.Id} not spent, the player holds less");
                return false;
            }
            profile.AddCurrency(cost.Id, -cost.Amount, IncomeSource.Shop);
            return true;
        }
    }
}
