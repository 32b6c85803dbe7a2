/*
 * A display row for one player's match record. It keeps a PlayerRecordVO and a portrait path, and
 * lays out a background bitmap, a grade sprite and text fields for score, name, kills, deaths,
 * assists, gold and level. Write-only setters take in the record and the portrait, two handlers
 * pair with being added to or removed from the stage, and a touch handler with a response callback
 * covers the friend request.
 */
namespace UserInterface.Menus.ActionResult.Controls
{
    using System;
    using Bridges.Multiplayer.VO;
    using Ixtarex.Engine.UI.Flash.Display;
    using Components;

    public class MobaPlayerScoreItem : Sprite
    {
        private PlayerRecordVO _playerRecordVo;
        private string _portrait;
        private BitmapBase mc_background;
        private Sprite mc_grade;
        private TextBase tf_score;
        private TextBase tf_playerName;
        private TextBase tf_kill;
        private TextBase tf_death;
        private TextBase tf_assist;
        private TextBase tf_gold;
        private TextBase tf_level;

        public PlayerRecordVO PlayerRecordVo
        {
            set
            {
            }
        }

        public string Portrait
        {
            set
            {
            }
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Being async void, the portrait load cannot be awaited by callers, and its exceptions do
        /// not reach them.
        /// </summary>
        private async void LoadPortrait()
        {
        }

        public void RefreshData()
        {
        }

        private void AddFriendTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        private void OnFriendRequestSent(Game.GameSocialComponent.SocialRequestResponse obj)
        {
        }
    }
}
