namespace Ixtarex.OnlinePlatform
{
    /// <summary>
    /// The clan's name under the name the clan caches read it by (Clan is not partial, so the
    /// member stands beside it).
    /// </summary>
    public static class ClanName
    {
        extension(Clan clan)
        {
            /// <summary>
            /// The clan's name, as the service sent it (its Name).
            /// </summary>
            public string name
            {
                get { return clan.Name; }
            }
        }
    }
}
