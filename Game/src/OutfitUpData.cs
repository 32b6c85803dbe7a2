/*
 * Describes one upgrade level of an outfit: the stat it boosts, with flat and percent values for
 * PvE and MOBA play, an override table, a visual template and skill overrides, plus a link back to
 * the owning outfit. Upgrade finds the sibling upgrade of the requested level through
 * Parent.OutfitUps and hands it to SetupSkin, which loads that upgrade's visual onto the
 * character. Both return the upgrade they used.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Util;

namespace Game
{
    public class OutfitUpData
    {
        int outfitUpLevel;
        public int OutfitUpLevel
        {
            get { return outfitUpLevel; }
            set { outfitUpLevel = value; }
        }

        Stats.Type bonusStat;
        public Stats.Type BonusStat
        {
            get { return bonusStat; }
            set { bonusStat = value; }
        }

        /// <summary>
        /// The bonus comes as four separate values: flat and percent, each for PvE and for MOBA.
        /// </summary>
        float pveValue_flat;
        float pveValue_percent;
        float mobaValue_flat;
        float mobaValue_percent;

        public float PvEValue_flat
        {
            get { return pveValue_flat; }
            set { pveValue_flat = value; }
        }
        public float PvEValue_percent
        {
            get { return pveValue_percent; }
            set { pveValue_percent = value; }
        }
        public float MOBAValue_flat
        {
            get { return mobaValue_flat; }
            set { mobaValue_flat = value; }
        }
        public float MOBAValue_percent
        {
            get { return mobaValue_percent; }
            set { mobaValue_percent = value; }
        }

        string overrideTable;
        string visualTemplate;
        public string OverrideTable
        {
            get { return overrideTable; }
            set { overrideTable = value; }
        }
        public string VisualTemplate
        {
            get { return visualTemplate; }
            set { visualTemplate = value; }
        }
        /// <summary>
        /// Skill overrides, grouped in lists under a string key.
        /// </summary>
        internal Dictionary<string, List<SkillOverrideComponent.SkillOverride>> Overrides;

        /// <summary>
        /// The outfit this is an upgrade of (OutfitDataComponent.GetDataOutfitUpgrades sets it).
        /// </summary>
        public OutfitData Parent { get; set; }

        /// <summary>
        /// Dresses the character in this upgrade's visual (when it names one); this data.
        /// </summary>
        public async System.Threading.Tasks.Task<OutfitUpData> SetupSkin(Ixtarex.Engine.GameObject character, System.Threading.CancellationToken ct)
        {
            var loader = character.GetComponentInChildren<VisualCharacterLoaderComponent>(true);
            // With no loader under the character, or an empty template, nothing is loaded and the
            // task completes with this data.
            if (loader != null && !string.IsNullOrEmpty(VisualTemplate))
                await loader.LoadVisual(VisualTemplate, true, ct);
            return this;
        }

        /// <summary>
        /// Dresses the character in the outfit's upgrade of that level; the upgrade's data (this
        /// one when the outfit has none of that level).
        /// </summary>
        public System.Threading.Tasks.Task<OutfitUpData> Upgrade(int level, Ixtarex.Engine.GameObject character, System.Threading.CancellationToken ct)
        {
            // Falls back to this upgrade when Parent or its OutfitUps list is null, or when no
            // entry matches. Find returns the first entry with that level; for example, with
            // levels 1, 2 and 3 and a request for 2, it returns the level-2 entry.
            var upgrade = Parent?.OutfitUps?.Find(up => up.OutfitUpLevel == level) ?? this;
            // Gives the found entry the same Parent, so a later Upgrade call on the returned data
            // can find its siblings too. When the fallback is this, the assignment changes
            // nothing.
            upgrade.Parent = Parent;
            return upgrade.SetupSkin(character, ct);
        }
    }
}
