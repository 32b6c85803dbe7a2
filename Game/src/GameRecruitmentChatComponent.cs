using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;

namespace Game
{
    /// <summary>
    /// Class to be used as a base for a Recruitment chat.
    /// The component doesn't listen to changes within the server component. 
    /// The purpose of this component is to handle game relevant messages only.
    /// </summary>
    public partial class GameRecruitmentChatComponent : GameChatComponent
    {
        /// <summary>
        /// Private to this class. GameGlobalChatComponent declares the same field for its own chat.
        /// </summary>
        PlayerProfileComponent playerProfile;
    }
}
