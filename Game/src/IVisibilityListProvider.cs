using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// Gives a faction sight of characters near it (a visibility provider, a temporary one). The
    /// faction registers its providers and sees what they report.
    /// </summary>
    internal interface IVisibilityListProvider
    {
        /// <summary>
        /// The characters this provider makes visible to that faction.
        /// </summary>
        IEnumerable<CharacterComponent> NearbyCharacters(FactionComponent faction);
    }
}
