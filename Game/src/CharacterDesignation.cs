namespace Game
{
    /// <summary>
    /// What a placed character is in the level's layout (CharacterDesignationComponent); the
    /// grid counts champions apart.
    /// </summary>
    public enum CharacterDesignation
    {
        None,
        Champion
    }
}
