/*
 * Reads one automatcher description from a JSON object into nullable properties and keeps the
 * whole object in json for fields these properties don't cover. The constructor fills every
 * property once. Each property is null when its key is absent, so callers can tell "not set" from
 * false or zero.
 */
using Newtonsoft.Json.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Sequences;

namespace Ixtarex.Engine.LocalAnubis {
    public class Automatcher {
        /// <summary>
        /// Holds the very object passed to the constructor, not a copy, so changes made to it
        /// elsewhere show through here.
        /// </summary>
        internal JObject json;

        public string Name {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool? MidgameJoin {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool? Instant {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool? AutomatchWaitLaunch {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool? ScoreAutomatchEnabled {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public int? Fill {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool? RegionIsolation {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool? CountryGeolocation {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool? GroupAutomatchByTeamCapacity {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Automatcher(JObject automatcher) {
            json = automatcher;
            // Keys are matched exactly and mix styles: "automatchWaitLaunch" is camel case, and
            // GroupAutomatchByTeamCapacity reads "group_automatch_by_capacity".
            Name = automatcher.Value<string>("name");
            MidgameJoin = automatcher.Value<bool?>("midgame_join");
            Instant = automatcher.Value<bool?>("instant");
            AutomatchWaitLaunch = automatcher.Value<bool?>("automatchWaitLaunch");
            ScoreAutomatchEnabled = automatcher.Value<bool?>("score_automatch_enabled");
            Fill = automatcher.Value<int?>("fill");
            RegionIsolation = automatcher.Value<bool?>("region_isolation");
            CountryGeolocation = automatcher.Value<bool?>("country_geolocation");
            GroupAutomatchByTeamCapacity = automatcher.Value<bool?>("group_automatch_by_capacity");
        }
    }
}
