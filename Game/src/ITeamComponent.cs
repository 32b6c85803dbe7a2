namespace Game
{
    /// <summary>
    /// A component of an object that belongs to a team: the faction it plays for.
    /// </summary>
    internal interface ITeamComponent
    {
        FactionComponent Team { get; }
    }
}
