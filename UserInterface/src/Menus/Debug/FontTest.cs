/*
 * Debug menu for checking text rendering in two text fields under different colour schemes.
 * Tapping item 3 of its options list steps the display mode to the next DisplayModes value,
 * wrapping after the last one. RefreshDisplay then sets both fields' text colour and the first
 * field's filters for that mode. The DisplayMode setter changes the mode without refreshing.
 */
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls;

using System;
using UserInterface.Components;

namespace UserInterface.Menus.Debug
{
    public partial class FontTest : MenuBase, IFastAccess
    {
        DisplayModes _displayMode;

        public DisplayModes DisplayMode
        {
            set
            {
                this._displayMode = value;
            }
        }
        Sprite mc_background;
        TextBase tf_testEncode;
        TextBase tf_testEncoded;
        /// <summary>
        /// Filters put on tf_testEncode in the white-text modes; tf_testEncoded never receives
        /// them.
        /// </summary>
        Ixtarex.Engine.UI.Flash.Filters.Filter[] filter;

        #region Initialisation
        public enum DisplayModes
        {
            BlackOnWhite,
            WhiteOnBlack,
            WhiteOnWhiteShadow
        }

        protected override void Init()
        {
            base.Init();
        }

        protected override void RegisterFocusedListeners()
        {
        }

        protected override void UnregisterFocusedListeners()
        {
        }
        #endregion Initialisation
        #region Component Event Handlers

        protected override void OnFocusIn(Object sender, EventArgs e)
        {
            base.OnFocusIn(sender, e);
        }
        #endregion Component Event Handlers
        #region List Event Handlers
        void OptionsItemTapHandler(Object sender, ListViewItemEventArgs e)
        {
            // Only item index 3 changes the mode; taps on other items do nothing.
            if (e.ItemIndex == 3)
            {
                ++this._displayMode;
                // Incrementing past the last member gives an undefined value: WhiteOnWhiteShadow
                // (2) becomes 3, which fails IsDefined and wraps to BlackOnWhite.
                if (!Enum.IsDefined(typeof(DisplayModes), this._displayMode))
                {
                    this._displayMode = 0;
                }
                this.RefreshDisplay();
            }
        }
        #endregion List Event Handlers
        #region Helper Methods
        void RefreshDisplay()
        {
            switch (this._displayMode)
            {
                // Black text with no filters on the first field; the second field's filters are
                // left as they were.
                case DisplayModes.BlackOnWhite:
                    this.tf_testEncode.TextColor = 0x0;
                    this.tf_testEncode.Filters = null;
                    this.tf_testEncoded.TextColor = 0x0;
                    break;

                case DisplayModes.WhiteOnBlack:
                // Both white modes share the same colours and filter settings here.
                case DisplayModes.WhiteOnWhiteShadow:
                    this.tf_testEncode.TextColor = 0xFFFFFF;
                    this.tf_testEncoded.TextColor = 0xFFFFFF;
                    this.tf_testEncode.Filters = this.filter;
                    break;
            }
        }
        #endregion Helper Methods
    }
}
