/*
 * Turns a JSON object of automatch tags into a dictionary of filter names and string values, kept
 * in Filters, in the IDictionary<string, string> form that BaseFilter.Matches takes. fromTags
 * builds a fresh instance, fills Filters from the tags and returns it; it fills none of the
 * class's other settings. Each tag name becomes a filter key exactly as written. So "mode",
 * "Capacity", "Score", "Tags" and "midgame_join" select BaseFilter's built-in comparisons, and any
 * other name becomes an equality test on the room field of that name.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine.LocalAnubis {
    public class AutomatchSettings {
        private string _Automatcher;

        private string _ServerType;

        private bool _MidgameJoin;

        private bool _Instant;

        private bool _AutomatchWaitLaunch;

        private bool _ScoreAutomatchEnabled;

        private int? _Score;

        private int _ScoreMinRange;

        private int _ScoreMaxRange;

        private string _TeamRoomId;

        private bool _GroupAutomatchByTeamCapacity;

        private int? _Fill;

        private bool _RegionIsolation;

        private bool _CountryGeolocation;

        private Dictionary<string, string> _Filters;

        private GameConfig _GameConfig;

        private JObject _DefaultRoomArgs;

        public string Automatcher {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public string ServerType {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public bool MidgameJoin {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public bool Instant {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public bool AutomatchWaitLaunch {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public bool ScoreAutomatchEnabled {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public int? Score {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public int ScoreMinRange {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public int ScoreMaxRange {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public string TeamRoomId {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public bool GroupAutomatchByTeamCapacity {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public int? Fill {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public bool RegionIsolation {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public bool CountryGeolocation {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public bool UseScore {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool UseInstantScore {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        public bool UseGroup {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
        }

        /// <summary>
        /// Maps each filter name to its expected value; after fromTags it is never null, though it
        /// may be empty.
        /// </summary>
        public Dictionary<string, string> Filters {
            get {
                return _Filters;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
                _Filters = value;
            }
        }

        public GameConfig GameConfig {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        public JObject DefaultRoomArgs {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set {
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Read(GameConfig gameConfig) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void Read(Automatcher automatcher) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AutomatchSettings() {
        }

        /// <summary>
        /// The settings of an automatch asked for with these tags: a JSON object of filter names
        /// and values (none when the tags are missing).
        /// </summary>
        public static AutomatchSettings fromTags(string automatchTags) {
            var settings = new AutomatchSettings();
            // Filters starts empty rather than null, so missing tags give a result with no
            // filters, and BaseFilter.Matches then passes every room, as it also does for a null
            // dictionary.
            settings.Filters = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(automatchTags)) {
                // JObject.Parse throws when the text is not a JSON object, so a malformed or
                // array-valued tag string fails here instead of giving empty filters.
                foreach (var tag in JObject.Parse(automatchTags).Properties()) {
                    // Booleans are written as "true"/"false" because the string cast of a boolean
                    // token gives "True"/"False", and BaseFilter's midgame_join comparison tests
                    // for exactly "true". Other values use the string cast: numbers keep their
                    // text, and a JSON null gives a null value. Example:
                    // {"mode":"duel","midgame_join":true,"Capacity":4} gives mode="duel",
                    // midgame_join="true", Capacity="4".
                    settings.Filters[tag.Name] = tag.Value.Type == JTokenType.Boolean ? ((bool)tag.Value ? "true" : "false") : (string)tag.Value;
                }
            }
            return settings;
        }
    }
}
