namespace Game
{
    /// <summary>
    /// The game's graphics choices that its components read: the effects level the player chose
    /// (DEFAULT until a settings screen or level sets it).
    /// </summary>
    public static class GameSettings
    {
        public enum PCFX_LEVEL
        {
            DEFAULT,
            VERYHIGH,
        }

        public static PCFX_LEVEL PCFXGraphicsLevel { get; set; }
    }
}
