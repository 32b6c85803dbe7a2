using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Util;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Game.Util;

namespace Game
{
    public partial class OutfitDataComponent : Component
    {
            public struct OutfitGlowVFXPathData
            {
                public string NormalGlow;
                public string MaxLevelGlow;
            }
            private Game.Util.DatabaseLoader outfitDatabaseLoader;
            private Dictionary<string, OutfitData> outfitData;
            private Dictionary<string, OutfitRenderData> outfitRenderData;
            /// <summary>
            /// Keyed by level, then by item id as a string, giving the amount needed. Rows (level
            /// 2, item 5, 100) and (level 2, item 7, 30) become {2: {"5": 100, "7": 30}}.
            /// </summary>
            private Dictionary<int, Dictionary<string, int>> upgradeCost;
            //-----------------------------------------------------------------
            public Dictionary<string, OutfitData> OutfitData { [MethodImpl(MethodImplOptions.NoInlining)] get { return this.outfitData; } }
            public Dictionary<string, OutfitData> Vis { [MethodImpl(MethodImplOptions.NoInlining)] get; }
            //-----------------------------------------------------------------
            public OutfitGlowVFXPathData OutfitGlowVFXPaths { get { return this.glowVfxPaths; } [MethodImpl(MethodImplOptions.NoInlining)] private set { this.glowVfxPaths = value; } }
            OutfitGlowVFXPathData glowVfxPaths;
            //-----------------------------------------------------------------
            private bool isDeveloper;

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected override void OnCreate()
            {
                this.outfitDatabaseLoader = new Game.Util.DatabaseLoader();
                this.outfitDatabaseLoader.TablesChanged += this.OnOutfitDatabaseTablesChanged;
                this.outfitDatabaseLoader.Load("Outfit", World);
                // Defaults fill both paths until the tables arrive, so readers never see null
                // strings before the first table callback.
                this.OutfitGlowVFXPaths = new OutfitDataComponent.OutfitGlowVFXPathData { NormalGlow = "_ENV/vfx_env_main/vfx_env_mining_skin", MaxLevelGlow = "_ENV/vfx_env_main/vfx_env_mining_skin" };
                InitOutfitPaths();
                // Delegates built from the same method and target compare equal, so OnDestroy can
                // remove these with freshly created instances.
                GameObject.GetComponent<ProfileComponent>().AddHandler(ProfileComponent.ProfileLoaded, new RoutedEventHandler<ProfileComponent.ProfileEventArgs>(this.ProfileLoaded));
                GameObject.GetComponent<ProfileComponent>().AddHandler(ProfileComponent.ProfileUnloaded, new RoutedEventHandler<ProfileComponent.ProfileEventArgs>(this.ProfileUnloaded));

                string emptyString = string.Empty;

                var toutfit = this.BuildBreakdownItemData(this, emptyString);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            protected override void OnDestroy()
            {
                base.OnDestroy();
                // The loader is disposed here so table-change callbacks stop reaching this
                // component.
                this.outfitDatabaseLoader.Dispose();
                GameObject.GetComponent<ProfileComponent>().RemoveHandler(ProfileComponent.ProfileLoaded, new RoutedEventHandler<ProfileComponent.ProfileEventArgs>(this.ProfileLoaded));
                GameObject.GetComponent<ProfileComponent>().RemoveHandler(ProfileComponent.ProfileUnloaded, new RoutedEventHandler<ProfileComponent.ProfileEventArgs>(this.ProfileUnloaded));
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnOutfitDatabaseTablesChanged(Database database)
            {
                this.outfitData = database.GetTable<OutfitData>();
                // Each outfit's upgrades are the rows of the table its OutfitUpTable names.
                foreach (OutfitData outfit in this.outfitData.Values.Where(x => x.OutfitUpTable != null))
                    outfit.OutfitUps = database.Entries(outfit.OutfitUpTable).Select(entry => entry.As<OutfitUpData>()).ToList();
                this.outfitRenderData = database.GetTable<OutfitRenderData>();
                // ToDictionary throws if one level lists the same item id twice, so the table must
                // keep item ids unique within a level.
                this.upgradeCost = database.GetTable<OutfitUpgradeCost>().Values.GroupBy ( k=> k.Level, (key, g) => new { Level = key, Items = g })
                    .ToDictionary(x => x.Level, x => x.Items.ToDictionary(y => y.ItemId.ToString(), y => y.AmountToUpgrade));
                // Server parameters replace the defaults each time the tables change, and each
                // value goes through CleanPath.
                this.OutfitGlowVFXPaths = new OutfitDataComponent.OutfitGlowVFXPathData
                {
                    NormalGlow = this.CleanPath(this.outfitDatabaseLoader.GetServerParameterString("OutfitGlowVFXPathsNormal", "mining_skin", "vfx_env_main/vfx_env_mining_skin")),
                    MaxLevelGlow = this.CleanPath(this.outfitDatabaseLoader.GetServerParameterString("OutfitGlowVFXPathsMaxLevel", "mining_skin", "vfx_env_main/vfx_env_mining_skin"))
                };
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ProfileLoaded(IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
            {
                PlayerProfileComponent playerProfile = GameObject.GetComponent<PlayerProfileComponent>();
                // All three events recompute the flag; ProfileUnloaded removes the same three so a
                // reload does not add duplicate calls.
                playerProfile.OnDataLoaded += CheckIsDeveloper;
                playerProfile.OnLegalProfileChanged += CheckIsDeveloper;
                playerProfile.OnLoaded += CheckIsDeveloper;

                checkIfOutfitUnlockLegacy(playerProfile);
                // This reads outfitRenderData, so the outfit tables must have loaded before any
                // profile loads.
                this.outfitRenderData.Where(x => x.Value.Unlocks.Contains("Event1")).ForEach(x => toggleOutfitUnlocked(playerProfile, x));

                // The current status is applied once before subscribing, so the state is correct
                // even if no update ever fires.
                OnOutfitStatusUpdated(GameObject.GetComponent<GameCrmComponent>().CurrentOutfitStatus);
                GameObject.GetComponent<GameCrmComponent>().GameUpdate += x => this.OnOutfitStatusUpdated(x);

                GameObject.GetComponent<TourAgent>().AddDestinationGetter(this.GetOutfitTourDestination);

                // Marked synchronized only after all setup above; ProfileUnloaded clears the mark.
                GameObject.GetComponent<GameCrmComponent>().MarkComponentAsSynchronized(this);
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            private void ProfileUnloaded(IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
            {
                PlayerProfileComponent component = GameObject.GetComponent<PlayerProfileComponent>();
                component.OnDataLoaded -= this.CheckIsDeveloper;
                component.OnLegalProfileChanged -= this.CheckIsDeveloper;
                component.OnLoaded -= this.CheckIsDeveloper;
                GameObject.GetComponent<GameCrmComponent>().MarkComponentAsNotSynchronized(this);
            }
            //-----------------------------------------------------------------
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void CheckIsDeveloper()
            {
                // Cached so other code can read the flag without asking the profile again.
                this.isDeveloper = PlayerProfileComponent.Instance.IsDeveloper;
            }

            /// <summary>
            /// A legal profile change recomputes the flag too.
            /// </summary>
            private void CheckIsDeveloper(LegalProfile legalProfile)
            {
                CheckIsDeveloper();
            }

            /// <summary>
            /// The glow paths the server parameters give, once the outfit tables are loaded (a load
            /// done before the defaults were set would otherwise be lost); the defaults stay before.
            /// </summary>
            private void InitOutfitPaths()
            {
                if (this.outfitData == null)
                    return;
                this.OutfitGlowVFXPaths = new OutfitDataComponent.OutfitGlowVFXPathData
                {
                    NormalGlow = this.CleanPath(this.outfitDatabaseLoader.GetServerParameterString("OutfitGlowVFXPathsNormal", "mining_skin", "vfx_env_main/vfx_env_mining_skin")),
                    MaxLevelGlow = this.CleanPath(this.outfitDatabaseLoader.GetServerParameterString("OutfitGlowVFXPathsMaxLevel", "mining_skin", "vfx_env_main/vfx_env_mining_skin"))
                };
            }

            /// <summary>
            /// A visual effect's path under the environment root: the server's values leave out
            /// the "_ENV/" root that the default paths carry.
            /// </summary>
            private string CleanPath(string path)
            {
                if (string.IsNullOrEmpty(path) || path.StartsWith("_ENV/", StringComparison.Ordinal))
                    return path;
                return "_ENV/" + path.TrimStart('/');
            }

            /// <summary>
            /// Unlocks for the player an outfit that an event unlocks, unless the player has it.
            /// </summary>
            private void toggleOutfitUnlocked(PlayerProfileComponent playerProfile, KeyValuePair<string, OutfitRenderData> outfit)
            {
                if (playerProfile.CanAddOutfit(outfit.Key))
                    playerProfile.AddUnlockedOutfit(outfit.Key, false);
            }
            //-----------------------------------------------------------------
            /// <summary>
            /// Makes sure the outfit tables are loaded before they are read.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void Init()
            {
                this.outfitDatabaseLoader.EnsureLoaded();
            }

            /// <summary>
            /// The upgrade data of the given outfit at the given level, null when it has none.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public OutfitUpData GetDataOutfitUpgrades(string outfitID, int outfitLevel)
            {
                OutfitData data;
                if (outfitID == null || this.outfitData == null || !this.outfitData.TryGetValue(outfitID, out data) || data.OutfitUps == null)
                    return null;
                OutfitUpData upgrade = data.OutfitUps.Find(up => up.OutfitUpLevel == outfitLevel);
                if (upgrade != null)
                    upgrade.Parent = data;
                return upgrade;
            }

            /// <summary>
            /// The outfit's own upgrade data, that of its first level; null when it has none.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public OutfitUpData GetOutfitUpData(string outfitID)
            {
                OutfitData data = GetOutfitById(outfitID);
                return data?.OutfitUps == null || data.OutfitUps.Count == 0 ? null : GetDataOutfitUpgrades(outfitID, data.OutfitUps.Min(up => up.OutfitUpLevel));
            }

            /// <summary>
            /// The stats the given outfit at the given level modifies: its upgrade's PvE bonus,
            /// flat and percent. Empty when the outfit has no upgrade at that level.
            /// </summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public Dictionary<Stats.Type, StatValue> GetStatsModified(string outfitID, int outfitLevel)
            {
                Dictionary<Stats.Type, StatValue> stats = new Dictionary<Stats.Type, StatValue>();
                OutfitUpData up = GetDataOutfitUpgrades(outfitID, outfitLevel);
                if (up != null)
                    stats[up.BonusStat] = new StatValue { Type = up.BonusStat, Flat = up.PvEValue_flat, Percent = up.PvEValue_percent };
                return stats;
            }
            /// <summary>
            /// The unlock tag (in an outfit's render data Unlocks) of the outfits that the
            /// earlier game gave every player; template-set, none when unset.
            /// </summary>
            public string LegacyUnlock { get; set; }

            /// <summary>
            /// Unlocks for the player the outfits tagged with LegacyUnlock, as the event outfits are.
            /// </summary>
            private void checkIfOutfitUnlockLegacy(PlayerProfileComponent playerProfile)
            {
                if (string.IsNullOrEmpty(this.LegacyUnlock) || this.outfitRenderData == null)
                    return;
                this.outfitRenderData.Where(x => x.Value.Unlocks.Contains(this.LegacyUnlock)).ForEach(x => toggleOutfitUnlocked(playerProfile, x));
            }

            /// <summary>
            /// The data of the given outfit in the given component's tables, null when they hold no
            /// such outfit (or are not loaded yet).
            /// </summary>
            private OutfitData BuildBreakdownItemData(OutfitDataComponent source, string outfitID)
            {
                OutfitData data;
                if (source == null || source.outfitData == null || string.IsNullOrEmpty(outfitID) || !source.outfitData.TryGetValue(outfitID, out data))
                    return null;
                return data;
            }

            /// <summary>
            /// The data of the outfit of that id, null when the outfit tables hold none.
            /// </summary>
            public OutfitData GetOutfitById(string outfitID)
            {
                return this.BuildBreakdownItemData(this, outfitID);
            }

            /// <summary>
            /// A tour destination this component answers: the outfit of that id, null when the
            /// outfit tables hold none.
            /// </summary>
            private object GetOutfitTourDestination(string destination)
            {
                return this.BuildBreakdownItemData(this, destination);
            }
            //-----------------------------------------------------------------
            [MethodImpl(MethodImplOptions.NoInlining)]
            private void OnOutfitStatusUpdated(GameCrmComponent.OutfitStatus status)
            {
            }
    }
}
