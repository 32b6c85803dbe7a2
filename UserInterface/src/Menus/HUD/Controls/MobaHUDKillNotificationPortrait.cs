/*
 * Holds the portrait shown for one side of a kill notification: a holder sprite set up by
 * InitSymbols in the constructor, plus methods to refresh from a character component and to load
 * an image by path.
 */
using System;
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;

using Game;

using Ixtarex.Engine.UI.Flash.Media;

using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
    class MobaHUDKillNotificationPortrait : Sprite, IFastAccess
    {
        private Sprite mc_holder;
        public MobaHUDKillNotificationPortrait()
        {
            // Runs InitSymbols when the portrait is built, so mc_holder can be used from the first
            // RefreshData call.
            InitSymbols();
        }

        public void RefreshData(CharacterComponent characterComponent, bool isPlayer)
        {
        }

        /// <summary>
        /// Declared async void, so a caller cannot await the load or catch its exceptions. The call
        /// returns once the method reaches its first await.
        /// </summary>
        public async void LoadPortrait(String imagePath)
        {
        }

        #region ASSET_BUNDLES_GENERATED_CODE - D0 NOT EDIT OR MOVE THIS REGION

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
	}
	}
