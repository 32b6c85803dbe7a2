using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;
using Game;


namespace UserInterface.Menus.Inventory
{
    /// Param that handles tab switching when opening the collection book
    public class CollectionBookParam
    {
        /// <summary>
        /// Tab to select when the collection book opens.
        /// </summary>
        public CollectionBookTab CollectionBookTab;
    }
}
