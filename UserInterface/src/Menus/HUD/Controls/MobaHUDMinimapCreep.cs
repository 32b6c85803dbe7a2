/*
 * Draws a creep marker on the minimap as a single bitmap, built on MobaHUDMinimapObject and its
 * model-driven refresh.
 */
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using Game;

using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
    class MobaHUDMinimapCreep : MobaHUDMinimapObject, IFastAccess
    {
        private BitmapBase mc_object;

        /// <summary>
        /// The base constructor calls InitSymbols first, so mc_object is set up before this body
        /// runs.
        /// </summary>
        public MobaHUDMinimapCreep()
        {
        }

        /// <summary>
        /// Called from the base Model setter each time a model is assigned, ahead of
        /// RefreshDisplay.
        /// </summary>
        internal override void RefreshData()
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
