/*
 * Draws one roster row of the custom lobby. MobaCustomLobby sets PlayerVO and then calls
 * RefreshDisplay, which needs it set because it reads its level, FedId and bot flag.
 * RefreshDisplay sets the background skin, the level text and the profile, kick and switch buttons
 * from the flags it is given and the local player's FedId.
 */
namespace UserInterface.Menus.MOBA
{
    using Game;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Engine.UI.Flash.Filters;
    using Ixtarex.Util;
    using System;
    using System.Text;
    using UserInterface.Bridges.Multiplayer;
    using UserInterface.Bridges.Multiplayer.VO;
    using UserInterface.Components;
    using UserInterface.Controls.Background;
    using UserInterface.Managers;
    using ResizableSkinnableAsset = Ixtarex.Engine.UI.Flash.Display.MovieClip;

    class MobaCustomLobbySubMenu : Sprite
    {
        private UserInterface.Bridges.PlayerProfile.VO.PlayerVO _playerVO;
        private Sprite _touchBlocker;

        #region Asset fields
        private TooltipBackground mc_background;
        #endregion

        public UserInterface.Bridges.PlayerProfile.VO.PlayerVO PlayerVO
        {
            get
            {
                return _playerVO;
            }
            set
            {
                _playerVO = value;
            }
        }

        [Observers.Setter]
        public Sprite TouchBlocker
        {
            set
            {
                _touchBlocker = value;
            }
        }

        public MobaCustomLobbySubMenu() : base()
        {
        }

        /// <summary>
        /// isHost receives whether the row is the local player's, and isLeft receives whether it is
        /// on the red team.
        /// </summary>
        public void RefreshDisplay(bool isHost, bool isLeft, bool isBot, bool isFull)
        {
            const string PARENT_NODE = "MobaCustomLobbySubMenu";

            mc_background.SetSkin((isHost) ? (Convert.ToInt32(RootManager.Instance.Config.GetString("MOBA_LOBBY_SLOT_BG0", "0"))) : (+1));

            ((TextBase)GetChildByName("tf_playerCurrentLevelText")).Text = LocalizationManager.GetString(PARENT_NODE + ".tf_playerCurrentLevelText") + " " + _playerVO.PlayerLevel.ToString();

            // Full Buttons
                // Profile
                if (isHost)
                {
                    ResizableSkinnableAsset resizableProfile = (ResizableSkinnableAsset)GetChildByName("mc_profileButton");
                    // Frame 1 for left (red) rows, frame 2 for the others.
                    resizableProfile.GotoAndStop((isLeft ? 0 : 1) + 1);
                    // The profile button hides on the local player's own row and shows on every
                    // other row that reaches here.
                    resizableProfile.Visible = _playerVO.FedId != MultiplayerBridge.Instance.CurrentPlayer.FedId;
                }

                // Kick
                if (isHost)
                    ((BitmapBase)GetChildByName("mc_kickButton")).Visible = (_playerVO.FedId != MultiplayerBridge.Instance.CurrentPlayer.FedId) && (_playerVO.IsBot == false);

                // Switch Button
                if (isHost)
                {
                    ResizableSkinnableAsset resizableSwitch = (ResizableSkinnableAsset)GetChildByName("mc_switchButton");
                    resizableSwitch.GotoAndStop((isLeft ? 0 : 1) + 1);
                    resizableSwitch.Visible = true;
                }
                else
                {
                    // Rows not flagged isHost show the disabled switch instead, with the same
                    // frame choice.
                    ResizableSkinnableAsset resizableSwitch = (ResizableSkinnableAsset)GetChildByName("mc_switchDisabled");
                    resizableSwitch.GotoAndStop((isLeft ? 0 : 1) + 1);
                    resizableSwitch.Visible = true;
                }

            // Sets the skin that remains. The isHost row reads MOBA_LOBBY_SLOT_BG1 for bots or
            // MOBA_LOBBY_SLOT_BG0 otherwise, default 0; other rows get skin 0. Convert.ToInt32
            // throws if the setting is not an integer.
            mc_background.SetSkin((isHost) ? (Convert.ToInt32(RootManager.Instance.Config.GetString("MOBA_LOBBY_SLOT_BG" + (isBot ? ("1") : ("0")), "0"))) : (0));
        }
    }
}
