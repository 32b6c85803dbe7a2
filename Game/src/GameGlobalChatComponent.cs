using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Class to be used as a base for a specialized global chat component
    /// This component is tough just for the server room, not for a team or clan room.
    /// It doesn't listen to changes within the server room, so the purpose of this component
    /// is to handle game relevant messages only.
    /// </summary>
    public partial class GameGlobalChatComponent : GameChatComponent
    {
        /// <summary>
        /// Same field as in GameRecruitmentChatComponent.
        /// </summary>
        PlayerProfileComponent playerProfile;
    }
}
