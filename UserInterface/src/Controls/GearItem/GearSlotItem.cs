/*
 * Equipment slot view that extends GearFullInfoItem with an equipped flag, a slot index and a
 * sprite-sheet effect. It adds methods to refresh its equipped display and news icon and to play
 * or release the effect. It re-declares IFastAccess with its own tokens 0 to 2, so the parent's
 * seven tokens are not reachable through the interface on a slot item.
 */
using System;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Controls.GearItem
{
    using UserInterface.Controls.CommonMisc;
    using UserInterface.Components;
    using UserInterface.Utilities;
    using UserInterface.Bridges;
    using Ixtarex.Aspects;

    public class GearSlotItem : GearFullInfoItem, IFastAccess
    {
        public bool IsEquipped { private get; set; }

        public int SlotIndex
        {
            private get
            {
                return 0;
            }
            set
            {
                
               
            }
        }

        public SpriteSheetAnimation AssetVfx { get; private set; }

        public GearSlotItem()
        {
        }

        /// <summary>
        /// Does not call base.RefreshData, so the GearFullInfoItem and GearItem refresh steps do
        /// not run for slot items.
        /// </summary>
        override protected void RefreshData()
        {
           
        }

        private void RefreshEquippedDisplay()
        {
           
        }

        public void RefreshNewsIcon()
        {
            
        }

        public void PlayVFX()
        {
           
        }

        public void ReleaseVFX()
        {
           
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 0: IsEquipped = (global::System.Boolean)value; break;
                case 1: SlotIndex = (global::System.Int32)value; break;
                case 2: AssetVfx = (global::UserInterface.Controls.CommonMisc.SpriteSheetAnimation)value; break;
            }
        }
    }
}
