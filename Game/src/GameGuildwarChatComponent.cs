/*
 * A GameChatComponent holding the clan component whose reload events drive its chat.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.OnlinePlatform;
using Game;
namespace Game
{
    public partial class GameGuildwarChatComponent : GameChatComponent
    {
        Ixtarex.Engine.ClanComponent clanComponent = null;
    }
}
