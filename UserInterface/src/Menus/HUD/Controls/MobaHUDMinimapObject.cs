/*
 * Base class for every minimap marker. Assigning a character component through Model stores it and
 * then runs two virtual hooks in a fixed order: RefreshData first, then RefreshDisplay. Subclasses
 * override the hooks to draw their own marker, and RatioPosition is the setter for placing the
 * marker.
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
    class MobaHUDMinimapObject : Sprite, IFastAccess
    {
        private CharacterComponent _model;
        /// <summary>
        /// Write-only, so a marker cannot hand its character back. Setting it again, even to the
        /// same value, runs both hooks again.
        /// </summary>
        internal CharacterComponent Model
        {
            set
            {
                this._model = value;

                // Data comes first so that RefreshDisplay, whether overridden or not, works from
                // values already refreshed for the new model.
                this.RefreshData();
                this.RefreshDisplay();
            }
        }

        public Vector2 RatioPosition
        {
            set
            {
            }
        }

        internal virtual void RefreshDisplay()
        {
        }

        internal virtual void RefreshData()
        {
        }

        /// <summary>
        /// Runs before any subclass constructor body, so every marker's symbols are set up before
        /// the subclass code runs.
        /// </summary>
        public MobaHUDMinimapObject()
        {
            this.InitSymbols();
        }

        #region ASSET_BUNDLES_GENERATED_CODE - D0 NOT EDIT OR MOVE THIS REGION

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        #endregion
	}
	}
