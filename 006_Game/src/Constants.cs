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
    }
}
