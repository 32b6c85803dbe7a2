using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.OnlinePlatform;

namespace UserInterface.Menus.Inbox.Controls
{
    /// <summary>
    /// A reward of a message's reward list: the bundle reward it shows.
    /// </summary>
    public class GameReward : Sprite
    {
        public Reward BundleReward { get; set; }
    }
}
