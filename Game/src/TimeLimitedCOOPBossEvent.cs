/*
 * Holds one co-op boss event's boss setup: names, summoned adds, skills, traits, strategy and
 * description string ids, per-difficulty capacity and BR, element and preset id. SaveBossProfile
 * writes these under COOPBossProfiles keyed by the event id. CleanOnFinish deletes that same key
 * when the event ends.
 */
using Ixtarex.Engine;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Game
{
    public class TimeLimitedCOOPBossEvent : GameTimeLimitedEvent
    {
        public string BossNameStringId { get; private set; }

        public List<string> SummonedAddsHeroId
        {
            get;
            set;
        }

        public List<string> BossSkillId
        {
            get;
            set;
        }

        public List<string> BossTraitId
        {
            get;
            set;
        }

        public List<string> BossWeeklyStrategyStringId
        {
            get;
            set;
        }

        public List<string> BossDescriptionStringId
        {
            get;
            set;
        }

        public Dictionary<string, int> DifficultyCapacity
        {
            get;
            set;
        }

        public Dictionary<string, int> DifficultyBR
        {
            get;
            set;
        }

        public Element BossElement
        {
            get;
            set;
        }

        public string COOPBossPresetID { get; private set; }

        public override void CleanOnFinish(PlayerProfileComponent profile)
        {
            // The path uses the same Id key that SaveBossProfile writes, so only this event's boss
            // entry is deleted.
            profile.DeleteByPathAsync($"COOPBossProfiles/{Id}");
        }

        private void SaveBossProfile(PlayerProfileComponent profile)
        {
            JObject coopBossProfiles = profile.Get<JObject>("COOPBossProfiles");
            // Replaces any earlier entry for this Id. Lists become JSON arrays, dictionaries
            // become JSON objects of name–number properties, and the element is serialized through
            // JToken.FromObject.
            coopBossProfiles[Id] = new JObject()
            {
                ["BossNameStringId"] = BossNameStringId,
                ["SummonedAddsHeroId"] = new JArray(SummonedAddsHeroId.ToArray()),
                ["BossSkillId"] = new JArray(BossSkillId.ToArray()),
                ["BossTraitId"] = new JArray(BossTraitId.ToArray()),
                ["BossWeeklyStrategyStringId"] = new JArray(BossWeeklyStrategyStringId.ToArray()),
                ["BossDescriptionStringId"] = new JArray(BossDescriptionStringId.ToArray()),
                ["DifficultyCapacity"] = new JObject(DifficultyCapacity.Select(kv => new JProperty(kv.Key, kv.Value))),
                ["DifficultyBR"] = new JObject(DifficultyBR.Select(kv => new JProperty(kv.Key, kv.Value))),
                ["BossElement"] = JToken.FromObject(BossElement),
                ["COOPBossPresetID"] = COOPBossPresetID
            };
            // The whole COOPBossProfiles object is written back, keeping other events' entries
            // alongside this one.
            profile.Set("COOPBossProfiles", coopBossProfiles);
        }
    }
}
