namespace Game {
    /// <summary>
    /// The side a skill effect is authored for: None runs where the application role lets it,
    /// Client and Server name the one side that holds its authority.
    /// </summary>
    public enum AuthorityRole {
        None,
        Client,
        Server,
    }
}
