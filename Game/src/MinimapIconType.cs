namespace Game
{
    /// <summary>
    /// The icon a character shows on the MOBA minimap; no caller names a member yet.
    /// </summary>
    public enum MinimapIconType
    {
    }
}
