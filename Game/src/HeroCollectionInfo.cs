using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Templates;
using Newtonsoft.Json;
using Game.Tracking;

namespace Game
{
    public class HeroCollectionInfo : PropertyChanger
    {
        DateTime obtained;
        DateTime obtainedAwakened;
        /// <summary>
        /// Only heroVote carries SyncReliable; the two dates do not.
        /// </summary>
        [SyncReliable]
        HeroVote heroVote;

        public DateTime Obtained { get { return obtained; } set { obtained = value; } }
        public DateTime ObtainedAwakened { get { return obtainedAwakened; } set { obtainedAwakened = value; } }
        public HeroVote HeroVote { get { return heroVote; } set { heroVote = value; } }

        /// <summary>
        /// The id of the hero this collection entry is for.
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The star levels of the player's instances of this hero, highest first.
        /// </summary>
        public List<int> HeroInstances { get; set; } = new List<int>();

        /// <summary>
        /// The awakened champion's HeroID, and the vote category of the entry.
        /// </summary>
        public string ChampionHeroId { get; set; }
        public string VotingCategory { get; set; }

        /// <summary>
        /// One entry per star level the player holds the hero at, highest first.
        /// </summary>
        public List<HeroInstanceInfo> HeroInstanceInfos { get; set; } = new List<HeroInstanceInfo>();

        /// <summary>
        /// The hash of the arena / guild-war defense the entry was last stamped with.
        /// </summary>
        public uint arenaDefenseHashCode;
        public uint guildwarDefenseHashCode;

        /// <summary>
        /// The player's best instance of the hero: the one at the highest star level (null when none).
        /// </summary>
        public HeroInstanceInfo GetBestChampion()
        {
            return HeroInstanceInfos.OrderByDescending(instance => instance.HeroStarLevel).FirstOrDefault();
        }

        /// <summary>
        /// Excluded from templates and has no public setter. It starts at zero and only grows
        /// through AddCount.
        /// </summary>
        [TemplateIgnore]
        public int Count
        {
            get; private set;
        }

        public void AddCount()
        {
            Count++;
        }
    }
}
