/*
 * Holds the spawn settings for one hero in private fields. Each value comes in through a
 * write-only property, so only code inside the class can read it back. Star and level are kept
 * zero-based. A hero left unset keeps the defaults: null text and dictionaries, scales of 1.0, a
 * boss health bar index of -1, an outfit level of 1. The internal Stat class pairs a zero-based
 * star with variable stats as ranges and fixed stats as plain values. It also keeps a static map
 * from two stat types to text keys.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Newtonsoft.Json;

namespace Game
{
/// <summary>
/// The first iteration of SpawnHeroData, which is placed here for backward compatibility
/// </summary>
public class SpawnedHeroData
{

    // Human readable id.
    string id = null;
    public string Id {
        set { id = value; }
    }

    string heroId = null;
    public string HeroId {
        set { heroId = value; }
    }

    // HACK: we should use a structure to hold the star level since it will vary whether we use a zero based or 1 based index.
    int star = 0;
    public int Star {
        // One-based input is stored minus one, so Star = 3 keeps 2. Star = 0 keeps -1, since
        // nothing checks the range.
        set { star = value - 1; }
    }

    /// <summary>
    /// Shares the star field with Star, so whichever of the two is set last decides the stored
    /// value.
    /// </summary>
    public int ZeroBasedStar {
        set { star = value; }
    }

    // HACK: we should use a structure to hold the star level since it will vary whether we use a zero based or 1 based index.
    int level = 0;
    public int Level {
        // Same conversion as Star: Level = 1 stores 0.
        set { level = value - 1; }
    }

    /// <summary>
    /// Writes the level field directly; Level and ZeroBasedLevel overwrite each other.
    /// </summary>
    public int ZeroBasedLevel {
        set { level = value; }
    }

    bool invulnerable = false;
    public bool Invulnerable {
        set { invulnerable = value; }
    }

    private string statsTable;
    public string StatsTable
    {
        set { statsTable = value; }
    }

    string outfitID = null;
    public string OutfitID {
        set
        {
            // The comparison only skips writing an equal value, so the field ends up holding the
            // new value either way.
            if(value != outfitID)
            {
                outfitID = value;
            }          
        }
    }

    /// <summary>
    /// Unlike star and level, this one starts at 1 and is stored without any shift.
    /// </summary>
    int outfitLevel = 1;
    public int OutfitLevel {
        set { outfitLevel = value; }
    }

    Dictionary<Stats.Type, float> overriddenStats = null;

    public Dictionary<Stats.Type, float> OverriddenStats {
        set { overriddenStats = value; }
    }

    /// <summary>
    /// Null means no value was given, which stays distinct from an explicit 0. The same holds for
    /// the other nullable floats, ints and enums here.
    /// </summary>
    float? valueAsTarget = null;
    public float? ValueAsTarget
    {
        set { valueAsTarget = value; }
    }

    Dictionary<SkillComponent.SkillHudPositionId, float> skillWeights = null;

    public Dictionary<SkillComponent.SkillHudPositionId, float> SkillWeights
    {
        set { skillWeights = value; }
    }

    Dictionary<SkillComponent.SkillHudPositionId, float> skillInUseDelays = null;

    public Dictionary<SkillComponent.SkillHudPositionId, float> SkillInUseDelays
    {
        set { skillInUseDelays = value; }
    }

    Dictionary<SkillComponent.SkillHudPositionId, float> skillInitialCooldowns = null;

    public Dictionary<SkillComponent.SkillHudPositionId, float> SkillInitialCooldowns
    {
        set { skillInitialCooldowns = value; }
    }

    Dictionary<SkillComponent.SkillHudPositionId, string> skillTemplateOverride = null;

    public Dictionary<SkillComponent.SkillHudPositionId, string> SkillTemplateOverride
    {
        set { skillTemplateOverride = value; }
    }

    // Setting the scale of the character after initialisation is probably going to cause collider intersection problems which will lead to the character not moving to a position near the edge of the capsule.
    float scale = 1.0f;

    /// <summary>
    /// Stored only; nothing in this class applies it to a character.
    /// </summary>
    public float Scale {
        set { scale = value; }
    }

    float unstackingRadiusScale = 1.0f;
    public float UnstackingRadiusScale {
        set { unstackingRadiusScale = value; }
    }

    float hitBoxRadiusScale = 1.0f;

    public float HitBoxRadiusScale {
        set { hitBoxRadiusScale = value; }
    }

    float selectionMarkerScale = 1.0f;

    public float SelectionMarkerScale {
        set { selectionMarkerScale = value; }
    }

    HudHealthBarsComponent.HealthBarType? healthBarType;
    public HudHealthBarsComponent.HealthBarType? HealthBarType {
        set { healthBarType = value; }
    }

    float healthBarPositionOffsetScale = 1.0f;
    public float HealthBarPositionOffsetScale {
        set { healthBarPositionOffsetScale = value; }
    }

    public void FormatNonStandardData(Ixtarex.Engine.Database.Table table, object[] row)
    {

    }

   

    bool forceHealthBarVisible = false;

    public bool ForceHealthBarVisible {
        set { forceHealthBarVisible = value; }
    }

    /// <summary>
    /// The field starts at -1 when no index is set.
    /// </summary>
    int bossHealthBarIndex = -1;
    public int BossHealthBarIndex {
        set { bossHealthBarIndex = value; }
    }

    float? massMultiplier = null;

    public float? MassMultiplier {
        set { massMultiplier = value; }
    }

    string immunityPreset;
    public string ImmunityPreset {
        set { immunityPreset = value; }
    }

  
    bool objectiveMarker = false;

    public bool ObjectiveMarker {
        set { objectiveMarker = value; }
    }

    float? objectiveMarkerLowHealthThreshold;
    public float? ObjectiveMarkerLowHealthThreshold {
        set { objectiveMarkerLowHealthThreshold = value; }
    }

    int? numberOfGoldDrops = null;
    public int? NumberOfGoldDrops {
        set { numberOfGoldDrops = value; }
    }

    float? damageKnockbackResistance;

    public float? DamageKnockbackResistance {
        set { damageKnockbackResistance = value; }
    }

    float? aggroRange = null;
    public float? AggroRange {
        set { aggroRange = value; }
    }

    CharacterType? characterType = null;
    public CharacterType? CharacterType {
        set { characterType = value; }
    }
}

/// <summary>
/// Each property has a private setter, and the constructor assigns nothing. So from the code here,
/// ZeroBasedStar stays 0 and both dictionaries stay null.
/// </summary>
internal class Stat
{
    int zeroBasedStar;
    public int ZeroBasedStar {
        get { return zeroBasedStar; }
        private set { zeroBasedStar = value; }
    }

    public Dictionary<Stats.Type, Range<float>> VariableStats {
        get; private set;
    }

    Dictionary<Stats.Type, float> staticStats;
    public Dictionary<Stats.Type, float> StaticStats {
        get { return staticStats; }
        private set { staticStats = value; }
    }

    /// <summary>
    /// Maps Health to "hp" and Attack to "dmgMin". A lookup by indexer for any other stat type
    /// throws KeyNotFoundException, while TryGetValue returns false.
    /// </summary>
    static readonly Dictionary<Stats.Type, string> basicStatsStr = new Dictionary<Stats.Type, string> {
        { Stats.Type.Health, "hp"},
        { Stats.Type.Attack, "dmgMin"},
    };

    public Stat()
    {
    }
}
}
