/*
 * Draws a champion marker on the minimap: a frame, an arrow and a portrait canvas, with the
 * element and portrait path kept as fields. It overrides both of the base class's refresh hooks,
 * so a model assignment runs this class's RefreshData and then its RefreshDisplay. The minimap
 * calls LoadPortrait on each champion marker in its champion holder whenever portraits are
 * refreshed.
 */
using System.Collections.Generic;

using Game;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Components;

namespace UserInterface.Menus.HUD.Controls
{
    class MobaHUDMinimapChampion : MobaHUDMinimapObject, IFastAccess
    {
        private Element _element;
        private string _portrait;

        private BitmapBase mc_frame;
        private BitmapBase mc_arrow;
        private Sprite mc_portraitCanvas;

        /// <summary>
        /// The base constructor calls InitSymbols before this body runs.
        /// </summary>
        public MobaHUDMinimapChampion()
        {
        }

        /// <summary>
        /// Declared async void, so the minimap's portrait refresh starts this load and continues
        /// without waiting for it to finish.
        /// </summary>
        public async void LoadPortrait()
        {
        }

        internal override void RefreshDisplay()
        {
        }

        /// <summary>
        /// Called by code that holds the marker directly, not through the Model setter.
        /// </summary>
        internal void SetRotation(float rotation)
        {
        }

        /// <summary>
        /// The Model setter calls this before RefreshDisplay, so anything this method stores is
        /// ready when the display refresh reads it.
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
