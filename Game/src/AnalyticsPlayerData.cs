using Newtonsoft.Json;

namespace Game
{
    /// <summary>
    /// What the analytics snapshot is told of one character of the player's faction: its template,
    /// hero and level.
    /// </summary>
    internal class AnalyticsPlayerData
    {
        /// <summary>
        /// The path of the character object's template, null when it was made without one.
        /// </summary>
        [JsonProperty]
        public string PlayerTemplate { get; private set; }

        [JsonProperty]
        public string HeroID { get; private set; }

        [JsonProperty]
        public int Level { get; private set; }

        public AnalyticsPlayerData(CharacterComponent character)
        {
            PlayerTemplate = character.GameObject != null && character.GameObject.Template != null ? character.GameObject.Template.Path : null;
            HeroID = character.HeroID;
            Level = character.Level;
        }
    }
}
