/*
 * A sprite that plays visual effects on itself and shows a localized title built from two champion
 * names. PlayVFX creates each effect through a VFX manager, by default the one assigned to
 * VfxManager, and keeps it in list_vfxInstances. Popup effects remove and dispose themselves and
 * leave that list when they finish. ReleaseVFX clears whatever is still listed. RefreshData fills
 * the title with the current player's selected champion and a second champion that may be null.
 */
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Components;
using UserInterface.Utilities;
using Point2D = Ixtarex.Engine.UI.Flash.Geom.Point;

using Game;
using Ixtarex.Engine;
using UserInterface.Bridges.Gameplay;
using UserInterface.Bridges.Multiplayer;
using UserInterface.Controls;
using UserInterface.Managers;
using UserInterface.Menus.HUD;
using UserInterface.Menus.Inventory.Controls;
using UserInterface.Menus.MOBA;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.MOBA
{
    class BaitAds : Sprite, IVFXPlayable
    {
        /// <summary>
        /// MobaModeSelection assigns this on push, wrapping the item's mc_background child.
        /// </summary>
        public AssetBase AssetBackground { private get; set; } 
        
        /// <summary>
        /// Every effect created by PlayVFX, so that ReleaseVFX can remove those still playing.
        /// </summary>
        private List<VFX> list_vfxInstances;
		private TextBase tf_title;
        private WorldDisplay mc_vfxHolder;
        private VFXManager _vfxManager;
		
		public VFXManager VfxManager
        {
            private get { return _vfxManager; }
            set { _vfxManager = value; }
        }
        public BaitAds()
        {
            list_vfxInstances = new List<VFX>();
        }        
        	        
        /// <summary>
        /// posX and posY place the effect inside this sprite. A null vfxManager falls back to
        /// VfxManager, which then has to be assigned before this is called.
        /// </summary>
        public void PlayVFX(string filename, float posX = 0, float posY = 0, float scale = 100.0f, float rotationX = 0.0f, float rotationY = 0.0f, VFXManager vfxManager = null)
        {
            if (vfxManager == null)
            {
                vfxManager = VfxManager;
            }

            VFX vfxInstance = vfxManager.CreateVFX(filename, new Point2D(posX, posY), this, scale, rotationX, rotationY);
            list_vfxInstances.Add(vfxInstance);

            // Check if it is a popup and attach a listener for when the VFX finish playing
            if (VFXFile.IsPopup(filename))
            {
                // The handler captures this instance, so each popup removes itself once it
                // finishes; non-popup effects stay listed until ReleaseVFX.
                vfxInstance.popupFinished += (sender, e) =>
                {
                    vfxInstance.Remove();
                    vfxInstance.SafeDispose();
                    list_vfxInstances.Remove(vfxInstance);

                };
            }
        }

        public void ReleaseVFX()
        {
            UITools.SafeRemoveAllVFX(list_vfxInstances, ref mc_vfxHolder);
        }
		
		
        /// <summary>
        /// Reads the current player through the MultiplayerBridge registered in root.BridgesByType;
        /// a null championVO fills the second name with an empty string.
        /// </summary>
        public void RefreshData(RootManager root, ChampionVO championVO)
        {	
            tf_title.Text = LocalizationManager.GetString("MOBA_FAKE_ROOM_TITLE", null, 
                new[] {((MultiplayerBridge)root.BridgesByType[typeof(MultiplayerBridge)]).CurrentPlayer.SelectedChampionName},
                new[] {(championVO != null) ? championVO.ChampionName : string.Empty});
        }
    }
}
