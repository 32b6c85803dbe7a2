namespace Game
{
    /// <summary>
    /// Names the game looks up on its objects (tags set by the templates).
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Tag of an original object (not a copy): its skills are cancelled when it is destroyed.
        /// </summary>
        public const string Original = "Original";
        /// <summary>
        /// Tag of a character whose auto attack exits the applying skill with InterruptSkillAnimation(true).
        /// </summary>
        public const string Note = "Note";
        /// <summary>
        /// Tag of a character whose ultra skill gets no skill-up at start.
        /// </summary>
        public const string Fatigue = "Fatigue";
        /// <summary>
        /// Message sent when the level's ambience changes: light rigs register their meshes again.
        /// </summary>
        public const string ON_AMBIENCE_CHANGED = "ON_AMBIENCE_CHANGED";
        /// <summary>
        /// Primitive of an unrewarded event that holds the score to post.
        /// </summary>
        public const string UnrewardedBucket = "UnrewardedBucket";
        /// <summary>
        /// Sem ids of the calendars: the event currencies' icon calendars and the daily login.
        /// </summary>
        public const string SEM_ID_CURRENCY_ICON = "SEM_ID_CURRENCY_ICON";
        public const string SEM_ID_DAILY_LOGIN = "SEM_ID_DAILY_LOGIN";
        /// <summary>
        /// Fields of an event currency's calendar: the currency it redirects to and its pack id.
        /// </summary>
        public const string FIELD_ID_EVENT_CURRENCY = "FIELD_ID_EVENT_CURRENCY";
        public const string FIELD_NEC_PACK_ID = "FIELD_NEC_PACK_ID";
        /// <summary>
        /// Debug requests of the interface (sent with the "DEBUG_" prefix) and their payload keys.
        /// </summary>
        public const string DEBUG_ADD_CURRENT = "DEBUG_ADD_CURRENT";
        public const string DEBUG_CHANGE_ELO = "DEBUG_CHANGE_ELO";
        public const string DEBUG_RESET_ALL = "DEBUG_RESET_ALL";
        public const string ADD_PLAYER_LEVEL = "ADD_PLAYER_LEVEL";
        public const string GIVE_CHEST_TIMES = "GIVE_CHEST_TIMES";
        public const string CURRENCY_TYPE = "CurrencyType";
        public const string EVENT_VAR_NUMBER = "EventVarNumber";
    }
}
