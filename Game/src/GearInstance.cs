using Ixtarex.Collections;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Runtime.CompilerServices;


namespace Game
{
    /// <summary>
    /// The debugger label shows set type, display slot, display star and the main stat type.
    /// </summary>
    [DebuggerDisplay("{GearSetType} ({DisplaySlot}) {DisplayStar}* {MainStats.Type}")]
    public class GearInstance : InventoryInstance
    {
        /// <summary>
        /// Static readonly, so these limits can be assigned only in an initializer or the static
        /// constructor.
        /// </summary>
        public static readonly int MAX_LEVEL;
        public static readonly int HERO_UNASSIGNED;
        public static readonly int MaxSlot;
        public static readonly int MaxStar;

        int slot;
        /// <summary>
        /// Holds a hero's UniqueID; HERO_UNASSIGNED is the value used when no hero holds the gear.
        /// </summary>
        int heroUniqueId;
        GearSetData.Type gearSetType;
        MainStats mainStats;
        Rarity.Type rarity;
        int subStatsUpgradeCount;
        List<SubStats> subStats;

        int recycled;

        public int DisplayLevel
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Get-only with no backing field of its own among those declared, so this value is not
        /// stored directly.
        /// </summary>
        public bool Equipped
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GearInstance()
        {
        }

        public int SlotIndex
        {
            get { return slot; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                slot = value;
            }
        }

        [TemplateIgnore(true)]
        public int DisplaySlot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public int HeroUniqueID
        {
            get { return heroUniqueId; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                heroUniqueId = value;
            }
        }

        public GearSetData.Type GearSetType
        {
            get { return gearSetType; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                gearSetType = value;
            }
        }

        /// <summary>
        /// The id of the gear's row in the gear table: its set, slot and rarity, as the gear
        /// reward ids name them.
        /// </summary>
        public string GearID
        {
            get { return GearDataComponent.TrackingIdFromGearInstance(this); }
        }

        public MainStats MainStats
        {
            get { return mainStats; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                mainStats = value;
            }
        }

        public Rarity.Type RarityType
        {
            get { return rarity; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                rarity = value;
            }
        }

        public int SubStatsUpgradeCount
        {
            get { return subStatsUpgradeCount; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                subStatsUpgradeCount = value;
            }
        }

        [TemplateIgnore(false)]
        public List<SubStats> SubStats
        {
            get { return subStats; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                subStats = value;
            }
        }

        /// <summary>
        /// The sub-stat types (GearStatsType values) the player asked for at the next reroll; null
        /// for none.
        /// </summary>
        [TemplateIgnore(true)]
        public List<int> requestedSubStats;

        /// <summary>
        /// The sub-stats' types (GearStatsType values) in order, as the player service sends them.
        /// Setting them makes the sub-stats of those types, each keeping the value of the sub-stat
        /// it replaces (0 for a new one).
        /// </summary>
        [TemplateIgnore(true)]
        public List<int> subStatsTypes
        {
            get { return subStats == null ? null : subStats.Select(s => (int)s.Type).ToList(); }
            set
            {
                List<SubStats> old = subStats ?? new List<SubStats>();
                subStats = (value ?? new List<int>()).Select((type, i) => new SubStats((GearStatsType)type, i < old.Count ? old[i].Value : 0, i < old.Count && old[i].Upgradable)).ToList();
            }
        }

        /// <summary>
        /// The sub-stats' values in order, whole, as the player service sends them; setting them
        /// gives each sub-stat its value.
        /// </summary>
        [TemplateIgnore(true)]
        public List<int> subStatsValues
        {
            get { return subStats == null ? null : subStats.Select(s => (int)s.Value).ToList(); }
            set
            {
                for (int i = 0; subStats != null && value != null && i < subStats.Count && i < value.Count; ++i)
                    subStats[i].Value = value[i];
            }
        }

        /// <summary>
        /// Sits next to HeroUniqueID and HERO_UNASSIGNED; its effect is defined by its body alone.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void MakeUnassigned()
        {
        }

        [TemplateIgnore(true)]
        public int Xp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// The gear's score: its main stat's and sub stats' values summed.
        /// </summary>
        public int GearScore
        {
            get
            {
                float score = mainStats != null ? mainStats.Value : 0f;
                if (subStats != null)
                    score += subStats.Where(stat => stat != null).Sum(stat => stat.Value);
                return (int)score;
            }
        }

        /// <summary>
        /// A copy of this gear with its own list of sub stats.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override InventoryInstance Clone()
        {
            GearInstance clone = (GearInstance)MemberwiseClone();
            clone.subStats = subStats == null ? null : new List<SubStats>(subStats);
            return clone;
        }

        /// <summary>
        /// Runs once, before GearInstance is first used; sets the static readonly limits above.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static GearInstance()
        {
        }
    }
}
