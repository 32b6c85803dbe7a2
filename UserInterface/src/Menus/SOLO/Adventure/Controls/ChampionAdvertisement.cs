/*
 * Shows an advertisement panel for an adventure map. Its title text is the localized map name, and
 * a dialog character is driven by a DialogVO. Callers set AdventureMapVO and DialogVO, then call
 * RefreshDisplay. RefreshDisplay reads both objects and fetches the character from the display
 * list. The blocker's touch handler swallows input for the rest of the menu while the panel is up.
 */
using System;
using Ixtarex;
using static Ixtarex.Log;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Menus.SOLO.Controls;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
    class ChampionAdvertisement : Sprite, IFastAccess
    {
        #region Components
        private Sprite mc_blocker;
        private TextBase tf_title;
        private TextBase tf_subTitle;
        private DialogCharacter mc_character;
        #endregion

        #region Attributes
        private UpdateMenuState _effUpdateMenuState;
        private GetCurrentMenuState _effGetCurrentMenuState;

        private AdventureMapVO _adventureMapVO;
        private DialogVO _dialogVO;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        #endregion

        #region Setters & Getters
        internal UpdateMenuState UpdateMenuState
        {
            set
            {
                Assert(value != null);
                _effUpdateMenuState = value;
            }
        }

        internal GetCurrentMenuState GetCurrentMenuState
        {
            set
            {
                Assert(value != null);
                _effGetCurrentMenuState = value;
            }
        }

        public AdventureMapVO AdventureMapVO
        {
            set
            {
                Assert(value != null);
                _adventureMapVO = value;
            }
        }

        public DialogVO DialogVO
        {
            set
            {
                Assert(value != null);
                _dialogVO = value;
            }
        }

        /// <summary>
        /// Returns whatever mc_character holds, which is the instance looked up by the latest
        /// RefreshDisplay.
        /// </summary>
        public DialogCharacter CharacterDialog
        {
            get
            {
                return mc_character;
            }
        }
        #endregion
        #region Methods
        public ChampionAdvertisement()
        {
        }

        private void BlockerTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            //We need this in order to block the inputs for the rest of the menu when this dialog is onscreen.
        }

        /// <summary>
        /// Both setters must have run first: the map's KeyName is localized for the title, and the
        /// dialog VO is handed to the character.
        /// </summary>
        public void RefreshDisplay()
        {
            // The title is looked up by path on each call instead of using the tf_title field.
            TextBase mv_title = GetAS3Member<TextBase>(UIConstants.TITLE);
            mv_title.Text = LocalizationManager.GetString(
                _adventureMapVO.KeyName);

            // The character is fetched from the display list on each call and replaces the field,
            // so CharacterDialog reflects it afterwards.
            mc_character =
                GetAS3Member<DialogCharacter>(
                    UIConstants.CHAMP_NAME);

            // The VO is assigned before the character refreshes, so the character draws from this
            // dialog.
            mc_character.VO = _dialogVO;
            mc_character.RefreshDisplay();
        }

        /// <summary>
        /// Each (token, level) pair must be present in the static map, which all instances share.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, System.Object value)
        {
            Log.Assert(__FastAccessMap.ContainsKey(new FastTokenKey(token, level)) == true);
            FastAccessBridge.SetFastValue(this, __FastAccessMap[new FastTokenKey(token, level)], value);
        }
        #endregion
    }
}
