/*
 * Shows a lore pop-up for one champion. The constructor stores the champion record and then calls
 * InitSymbols. Init writes a localized title and fills its "X" style slot with the champion's
 * localized name. Show and Hide fade a mask with tweens, and three flags keep overlapping calls
 * apart. The pop-up removes itself from the current menu only when the fade-out tween completes.
 */
#region

using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Utilities;
using UserInterface.Managers;
using static Ixtarex.Engine.UI.Animation.Tween;

#endregion

namespace UserInterface.Menus.Inventory.Controls
{
    public class ChampionLorePopUp : PopUp, IFastAccess
    {
        #region Fields

        bool _isOpening;
        bool _isClosing;
        bool _isClosed;
        ChampionVO _championVo;

        #endregion

        #region Components

        Sprite mc_mask;
        BitmapBase mc_background;
        TextBase tf_title;
        BitmapBase mc_arrowTop;
        BitmapBase mc_arrowBottom;

        #endregion

        #region Properties

        public bool IsOpening
        {
            set { }
        }

        public bool IsClosing
        {
            set { }
        }

        public bool IsClosed
        {
            set { }
        }

        #endregion

        #region Constructors

        public ChampionLorePopUp(ChampionVO championVo)
        {
            // The record is stored before anything else runs because GenerateParagraph reads
            // HeroID from it, so a null record fails there.
            _championVo = championVo;
            InitSymbols();
        }

        #endregion

        #region ContainerBase Implementation

        protected override void Init()
        {
            GenerateParagraph();
        }

        private void GenerateParagraph()
        {
            tf_title.SetText(LocalizationManager.GetString("UI_CHAMPION_INFO_WINDOW_LORE_LABEL"));


            // The multi-style is applied by the given name before the named "X" style can be
            // filled with the champion's name.
            tf_title.TextRef.SetMultiStyle("Hulk");

            tf_title.TextRef.MultiStyleRef.SetStyleByName("X",
                LocalizationManager.GetString("UI_PROTAGONIST_NAME_" + _championVo.HeroID));
        }


        protected override void Destroy()
        {
        }

        #endregion

        #region Callbacks

        private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Close();
        }

        /// <summary>
        /// Puts the mask back as the fade-in starts it: transparent.
        /// </summary>
        private void SetOriginalProperties()
        {
            mc_mask.Alpha = 0;
        }

        private void OnShownHandler(ITween tween, object param)
        {
            _isOpening = false;
        }

        private void OnHiddenHandler(ITween tween, object param)
        {
            _isClosing = false;
            _isClosed = true;
            // Removal waits for the end of the fade-out, so the pop-up stays on screen while the
            // mask fades.
            Root.CurrentMenu.RemovePopUp();
        }

        #endregion

        #region Public Functions

        public override void Show()
        {
            // A second Show while opening is ignored. A Show during closing is allowed: it clears
            // the closing flag, resets the mask to alpha 0 and fades in again.
            if (_isOpening)
            {
                return;
            }

            _isOpening = true;
            _isClosing = false;
            _isClosed = false;
            SetOriginalProperties();
            // The mask fades from 0 toward 51 over 3. When the tween completes, OnShownHandler
            // clears the opening flag.
            mc_mask.AlphaTo(51, 3, sender => OnShownHandler(sender as ITween, null)).Play();
            base.Show();
        }

        public override void Hide()
        {
            // Hiding mid-open is allowed and clears the opening flag. base.Hide is not called
            // here; removal happens in OnHiddenHandler once the mask reaches alpha 0.
            if (_isClosing || _isClosed)
            {
                return;
            }

            _isOpening = false;
            _isClosing = true;
            mc_mask.AlphaTo(0, 3, sender => OnHiddenHandler(sender as ITween, null)).Play();
        }

        #endregion

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
