using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;

namespace Game
{
    /// <summary>
    /// Class to be used as a base for Clan Chat Components.
    /// The component is specialized in social chat and listens to changes
    /// within the server component. 
    /// </summary>
    public partial class GameClanChatComponent : GameChatComponent
    {
        /// <summary>
        /// Stays null until a clan component is bound. OnDestroy checks for null before unhooking.
        /// </summary>
        Ixtarex.Engine.ClanComponent clanComponent = null;
    }
}
