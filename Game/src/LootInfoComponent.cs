/*
 * Keeps an in-memory list of loot info records that is loaded from the "LootInfoDatabase" database
 * and refreshed whenever it changes. OnCreate creates the list once and starts a DatabaseLoader,
 * whose TablesChanged event calls LootInfoDatabaseChanged to rebuild the list from the "infos"
 * table. OnDestroy detaches that handler and disposes the loader, so OnCreate must have run first.
 * Because the same list object is reused on every refresh, LootInfoCollection always hands out the
 * current data.
 */
using System;
using System.Collections.Generic;
using Game.Util;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using Object = System.Object;

namespace Game
{
    [Component("Meta/LootInfo", false)]
    public class LootInfoComponent : Component, IFastAccess
    {
        /// <summary>
        /// This is null until OnCreate runs, so LootInfoCollection also returns null before then.
        /// </summary>
        private List<LootInfo> lootInfoCollection;
        /// <summary>
        /// Returns the component's own list, not a copy, so changes a caller makes stay in place
        /// until the next database change clears the list.
        /// </summary>
        public List<LootInfo> LootInfoCollection { get { return lootInfoCollection;} }

        /// <summary>
        /// Set in OnCreate and used again in OnDestroy, so both calls need the same instance.
        /// </summary>
        private DatabaseLoader lootInfoDatabaseLoader;
        /// <summary>
        /// The list must exist before the loader starts, because LootInfoDatabaseChanged clears it.
        /// </summary>
        protected override void OnCreate()
        {
            lootInfoCollection = new List<LootInfo>();
            lootInfoDatabaseLoader = new DatabaseLoader();
            // The handler is attached before Load, so it receives any TablesChanged event that
            // loading raises.
            lootInfoDatabaseLoader.TablesChanged += LootInfoDatabaseChanged;
            lootInfoDatabaseLoader.Load("LootInfoDatabase", World);
        }

        /// <summary>
        /// Stops the loader started in OnCreate.
        /// </summary>
        protected override void OnDestroy()
        {
            // Detaching before Dispose means that nothing raised during or after disposal refills
            // the list.
            lootInfoDatabaseLoader.TablesChanged -= LootInfoDatabaseChanged;
            lootInfoDatabaseLoader.Dispose();
        }

        /// <summary>
        /// Refills the same list in place, so references taken from LootInfoCollection see the new
        /// contents. A null database leaves the list empty, and entries that don't convert to
        /// LootInfo are skipped.
        /// </summary>
        private void LootInfoDatabaseChanged(Database database)
        {
            // Clearing first means a changed database holding no convertible entries leaves no
            // stale records behind.
            lootInfoCollection.Clear();

            if (database != null)
            {
                foreach (var entry in database.Entries("infos"))
                {
                    var lootInfo = entry.As<LootInfo>();
                    if (lootInfo != null)
                    {
                        lootInfoCollection.Add(lootInfo);
                    }
                }
            }
        }

        /// <summary>
        /// One entry from the "infos" table of LootInfoDatabase. Every property is write-only, so
        /// values can be set on it but not read back through these properties.
        /// </summary>
        public class LootInfo
        {
            /// <summary>
            /// Fields that are never set keep their defaults: 0 for the ints, the zero value for
            /// the enums, and null for the strings and lists.
            /// </summary>
            private LevelType levelType;

            public LevelType LevelType
            {
                set { levelType = value; }
            }

            private Difficulty difficulty;

            public Difficulty Difficulty
            {
                set { difficulty = value; }
            }

            private int worldId;

            public int WorldId
            {
                set { worldId = value; }
            }

            /// <summary>
            /// GearSetType and CategorizedGearSetType use the same element type, GearSetData.Type,
            /// but are separate lists that are set independently.
            /// </summary>
            private List<GearSetData.Type> gearSetType;

            public List<GearSetData.Type> GearSetType
            {
                set { gearSetType = value; }
            }
            
            private List<GearSetData.Type> categorizedGearSetType;

            public List<GearSetData.Type> CategorizedGearSetType
            {
                set { categorizedGearSetType = value; }
            }

            private List<string> categorizedGearSetTypeLocIds;

            public List<string> CategorizedGearSetTypeLocIds
            {
                set { categorizedGearSetTypeLocIds = value; }
            }

            /// <summary>
            /// Each id list is stored as the reference that was passed in, and no null value is
            /// replaced with an empty list.
            /// </summary>
            private List<string> championIds;

            public List<string> ChampionIds
            {
                set { championIds = value; }
            }
            
            private List<string> essenceIds;

            public List<string> EssenceIds
            {
                set { essenceIds = value; }
            }
            
            private List<string> energyIds;

            public List<string> EnergyIds
            {
                set { energyIds = value; }
            }
            
            private List<string> currencyIds;

            public List<string> CurrencyIds
            {
                set { currencyIds = value; }
            }
            
            private List<string> stoneIds;

            public List<string> StoneIds
            {
                set { stoneIds = value; }
            }
            
            private List<string> critterIds;

            public List<string> CritterIds
            {
                set { critterIds = value; }
            }

            private List<string> gearIcons;

            public List<string> GearIcons
            {
                set { gearIcons = value; }
            }

            private string championShardId;

            public string ChampionShardId
            {
                set { championShardId = value; }
            }
            
            private List<string> unknownChampionShards;
            public List<string> UnknownChampionShards
            {
                set { unknownChampionShards = value; }
            }

            private int displayStar;
            public int DisplayStar
            {
                set { displayStar = value; }
            }

            private int displayLevel;
            public int DisplayLevel
            {
                set { displayLevel = value; }
            }

            /// <summary>
            /// Like the other properties, this can only be written, so the stored order can't be
            /// read back through it.
            /// </summary>
            private List<string> displayPriority;
            
            public List<string> DisplayPriority
            {
                set { displayPriority = value; }
            }
        } // class LootInfo
    } // class LootInfoComponent
} // namespace Game
