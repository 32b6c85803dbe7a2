/*
 * Gear item view that adds power-up, empty-slot, equipped-label and red-dot state on top of
 * GearDetailItem. Its RefreshData and RefreshColor overrides run their own step first and then
 * defer to the base chain. Its SetFastValue maps tokens 0 to 6 onto these members, including the
 * text fields whose setters are private.
 */
using System;
namespace UserInterface.Controls.GearItem
{
    using UserInterface.Bridges.PlayerProfile.VO;
    using UserInterface.Bridges;
    using UserInterface.Components;
    using UserInterface.Controls.CommonMisc;
    using UserInterface.Utilities;
    using Game;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Aspects;

    public class GearFullInfoItem : GearDetailItem, IHasRedDot, IFastAccess
    {
        public bool IsPowerUpTarget { set; private get; }

        public bool IsPowerUpMaterial { set; private get; }

        public bool IsEmptySlot { set; private get; }
        public TextBase AssetEquippedTF { get; private set; }
        public TextBase AssetTapToEquipTF { get; private set; }

        public NewsIcon AssetRedDot { private get; set; }
        public bool ShowRedDot
        {
            set
            {
                
                
            }
        }

        public GearFullInfoItem()
        {

        }

        override protected void RefreshData()
        {
            

            // Chains to GearDetailItem.RefreshData last; removing this call stops the base refresh
            // from running for full-info items.
            base.RefreshData();
        }

        override protected void RefreshColor()
        {
           

            base.RefreshColor();
        }

        public void ShowTapToEquip(bool isOn)
        {
           
        }

        /// <summary>
        /// Token numbering is local to this class: because the interface is re-declared here,
        /// interface calls on a GearFullInfoItem reach these seven setters, not GearItem's token 0
        /// for GearVO. Token 6 runs the ShowRedDot setter.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 0: IsPowerUpTarget = (global::System.Boolean)value; break;
                case 1: IsPowerUpMaterial = (global::System.Boolean)value; break;
                case 2: IsEmptySlot = (global::System.Boolean)value; break;
                case 3: AssetEquippedTF = (global::UserInterface.Components.TextBase)value; break;
                case 4: AssetTapToEquipTF = (global::UserInterface.Components.TextBase)value; break;
                case 5: AssetRedDot = (global::UserInterface.Controls.CommonMisc.NewsIcon)value; break;
                case 6: ShowRedDot = (global::System.Boolean)value; break;
            }
        }
    }
}
