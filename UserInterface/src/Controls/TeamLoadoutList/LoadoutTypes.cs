namespace UserInterface.Controls.TeamLoadoutList
{
    /// <summary>
    /// What a team loadout is for.
    /// </summary>
    public enum LoadoutTypes
    {
        Other
    }
}
