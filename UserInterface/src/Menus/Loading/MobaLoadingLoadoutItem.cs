/*
 * Shows one player's entry on the MOBA loading screen. RefreshData writes the player and champion
 * names and starts loading the champion's small portrait. RefreshDisplay lays the item out for one
 * side: it switches the background frame, mirrors and rotates the portrait holder, and moves and
 * aligns the name fields. The player name's first X is captured on the first RefreshDisplay call,
 * so later calls offset from that fixed base. LoadPortrait runs asynchronously and swaps out
 * whichever portrait bitmap the frame holds.
 */
using Game;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Bridges.Multiplayer.VO;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Controls;

using UserInterface.Bridges.Multiplayer;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Text;

namespace UserInterface.Menus.Loading
{
    class MobaLoadingLoadoutItem : Sprite
    {
        // MOBA_LOADING_LOADOUT_ITEM
        private Sprite mc_background;
        private BitmapBase mc_bgFrame;
        private TextBase tf_playerName;
        private TextBase tf_championName;
        private Sprite mc_portraitFrame;
        private Bitmap championPortrait;
        /// <summary>
        /// NaN means the player name's base X has not been captured yet; RefreshDisplay records it
        /// once, on its first call.
        /// </summary>
        private float playerNameBaseX = float.NaN;

        /// <summary>
        /// Made by its screen, the item holds its symbol's children (MOBA_LOADING_LOADOUT_ITEM's).
        /// </summary>
        public MobaLoadingLoadoutItem()
        {
            InitSymbols();
        }

        /// <summary>
        /// The alignment of the player's and the champion's names.
        /// </summary>
        private TextFormatAlign Alignment
        {
            // Write-only; one assignment changes both name fields together.
            set
            {
                tf_playerName.Align = value;
                tf_championName.Align = value;
            }
        }

        /// <summary>
        /// Callers cannot await this async void method, so the portrait appears whenever its image
        /// load finishes. If two loads overlap, the one that finishes last stays shown, because
        /// each removes the stored bitmap before adding its own.
        /// </summary>
        public async void LoadPortrait(string imgPath)
        {
            Bitmap championPortraitBitmap = new Bitmap((await BitmapLoader.LoadImage(imgPath)).RawData);
            championPortraitBitmap.ScaleX = championPortraitBitmap.ScaleY = 1.2f;
            championPortraitBitmap.X = -15f;
            // Removing the stored bitmap first keeps a single portrait in the frame when the item
            // is refreshed again.
            if (championPortrait != null) mc_portraitFrame.RemoveChild(championPortrait);
            championPortrait = championPortraitBitmap;
            mc_portraitFrame.AddChild(championPortraitBitmap);
        }
        
        /// <summary>
        /// Left is the blue side and right is the red side. The right portrait is mirrored and
        /// rotated 10. The name offset (+10 or -204) is applied to the name's original position.
        /// </summary>
        public void RefreshDisplay(bool isLeft)
        {
            mc_bgFrame.GotoAndStop(isLeft ? "MOBA_LOADOUT_ITEM_BLUE" : "MOBA_LOADOUT_ITEM_RED");
            // Without this guard each call would shift the name once more. With it, a base of 50
            // gives 60 on the left and -154 on the right, however often the side is toggled.
            if (float.IsNaN(playerNameBaseX)) playerNameBaseX = tf_playerName.X;

            if (isLeft)
            {
                // Scale and rotation are reset here as well, because the same item may have been
                // laid out for the right side earlier.
                mc_portraitFrame.ScaleX = 1; // rectify flash error
                mc_portraitFrame.X = 300;
				// Only the left side calls AlignTextMCName; the right side only changes the text
				// format alignment.
				tf_playerName.AlignTextMCName("right");
                Alignment = TextFormatAlign.RIGHT;
                tf_playerName.X = playerNameBaseX + 10;
                mc_portraitFrame.RotationZ = 0;
            }
            else
            {
                mc_portraitFrame.ScaleX = -1;
                mc_portraitFrame.X = 400;
                Alignment = TextFormatAlign.LEFT;
                tf_playerName.X = playerNameBaseX - 204;
                mc_portraitFrame.RotationZ = 10;
            }
        }
        
        public void RefreshData(PlayerVO playerVo)
        {
            tf_playerName.Text = playerVo.PlayerName;
            tf_championName.Text = playerVo.SelectedChampionName;
            
            // Loading is skipped when the champion has no small portrait path, so a portrait
            // loaded earlier stays in place.
            if (playerVo.SelectedChampionData.GetSmallPortraitPath() != null)
            {
                LoadPortrait(playerVo.SelectedChampionData.GetSmallPortraitPath());
            }
        }
    }
}
