namespace Game
{
    /// <summary>
    /// The tag of a hero's strength (the champions table's strength "tag" column); no caller names a member yet.
    /// </summary>
    public enum TagType
    {
    }
}
