using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
    /// <summary>
    /// One hit in a character's damage history: the character that dealt it and the round time
    /// (CurrentRoundTime, seconds) it landed at.
    /// </summary>
    public class DamageInfo
    {
        public CharacterComponent Instigator;
        public float When;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            return Instigator != null ? Instigator.ToString() : "?";
        }
    }

    public partial class CharacterComponent : ITeamComponent
    {
        FactionComponent ITeamComponent.Team
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Faction; }
        }

        /// <summary>
        /// How a character came into the match: spawned by a generator (a spawner of the level)
        /// or otherwise.
        /// </summary>
        public enum SpawnReasons
        {
            CHARACTER_SPAWNED,
            CHARACTER_SPAWNED_BY_GENERATOR
        }

        /// <summary>
        /// How the character came into the match, and the type of the generator that spawned it
        /// (the key of its MOBA XP and gold gains); set by the template or its spawner.
        /// </summary>
        public SpawnReasons SpawnReason { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string OriginatorGeneratorType { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// Whether the character carries the sounds specific to that hero (it is that hero).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool HasHeroSpecificSound(string heroID)
        {
            return HeroID == heroID;
        }

        /// <summary>
        /// The names of the MOBA talents the character starts with (set by the template).
        /// </summary>
        public List<string> InitialMOBATalentInvestmentPoints { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// The character's level (one-based).
        /// </summary>
        public int Level
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return Stats != null ? Stats.ZeroBasedLevel + 1 : 1; }
        }

        /// <summary>
        /// The match player whose character this is, or null (a minion, a creep, no match).
        /// </summary>
        public PlayerComponent Controller
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                IEnumerable<PlayerComponent> players = multiplayer != null ? multiplayer.Players : null;
                return players != null ? players.FirstOrDefault(p => p != null && p.CharacterObject == GameObject) : null;
            }
        }

        /// <summary>
        /// The kills of the character's match player (0 without one).
        /// </summary>
        public int KillAssaultCount
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                PlayerComponent player = Controller;
                return player != null ? player.Kills : 0;
            }
        }

        /// <summary>
        /// The time of the round, in seconds: the character's world's time.
        /// </summary>
        public float CurrentRoundTime
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return World != null ? World.TotalTime.Seconds : 0f; }
        }

        private readonly List<DamageInfo> damageInfoHistory = new List<DamageInfo>();

        /// <summary>
        /// The hits the character received from characters, oldest first.
        /// </summary>
        public DamageInfo[] DamageInfoHistory
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return damageInfoHistory.ToArray(); }
        }

        /// <summary>
        /// The round time the character last dealt damage to a character at.
        /// </summary>
        public float CombatXpTimeoutTimestamp { [MethodImpl(MethodImplOptions.NoInlining)] get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }

        /// <summary>
        /// Keeps a hit from a character in the history, and the time its dealer fought at.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void RecordDamageInfo(DamageReceivedEventArgs e)
        {
            CharacterComponent instigator = e.Inflictor != null ? e.Inflictor.GetComponent<CharacterComponent>() : null;
            if (instigator == null)
                return;
            damageInfoHistory.Add(new DamageInfo { Instigator = instigator, When = CurrentRoundTime });
            instigator.CombatXpTimeoutTimestamp = instigator.CurrentRoundTime;
        }

        private Dictionary<Stats.Type, float> originalTemplateBaseStats;

        /// <summary>
        /// The base stats the character had when they were first asked for (those of its
        /// template's hero), by stat.
        /// </summary>
        public Dictionary<Stats.Type, float> OriginalTemplateBaseStats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (originalTemplateBaseStats == null)
                {
                    originalTemplateBaseStats = new Dictionary<Stats.Type, float>();
                    Stats stats = GetInitialBaseStats();
                    if (stats != null)
                    {
                        foreach (Stats.Type type in Enum.GetValues(typeof(Stats.Type)))
                        {
                            if (type != Game.Stats.Type.Count)
                                originalTemplateBaseStats[type] = stats[type];
                        }
                    }
                }
                return originalTemplateBaseStats;
            }
        }

        /// <summary>
        /// The character's base stats (its StatsComponent's base level), null without stats.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Stats GetInitialBaseStats()
        {
            return Stats != null && Stats.CalculatedStats != null ? Stats.CalculatedStats[(int)CalculatedStatLevel.Base] : null;
        }

        /// <summary>
        /// The character's base value of a stat; false without stats.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool TryGetBaseStat(Stats.Type type, out float value)
        {
            Stats stats = GetInitialBaseStats();
            if (stats == null || type >= Game.Stats.Type.Count)
            {
                value = 0f;
                return false;
            }
            value = stats[type];
            return true;
        }

        /// <summary>
        /// Adds to the character's base value of a stat and computes its stats again.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddBaseStat(Stats.Type type, float amount)
        {
            Stats stats = GetInitialBaseStats();
            if (stats == null || type >= Game.Stats.Type.Count)
                return;
            stats[type] += amount;
            Stats.ForceApplication();
        }
    }
}
