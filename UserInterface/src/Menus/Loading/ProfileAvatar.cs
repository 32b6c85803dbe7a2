using System;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;

namespace UserInterface.Menus.Loading
{
    /// <summary>
    /// The names of the events the loading screens hear.
    /// </summary>
    public static class EventTypes
    {
        /// <summary>
        /// The players' profile avatars are there to show.
        /// </summary>
        public const string PROFILE_AVATAR = "profileAvatar";
    }

    /// <summary>
    /// The arguments of a PROFILE_AVATAR event.
    /// </summary>
    public class ProfileAvatarEvent : EventArgs
    {
    }

    /// <summary>
    /// A player's avatar on a loading screen: the player's name.
    /// </summary>
    public class ProfileAvatar : Sprite
    {
        private TextBase tf_name;

        public PlayerVO PlayerVO
        {
            set { tf_name.Text = value?.PlayerName; }
        }
    }
}
