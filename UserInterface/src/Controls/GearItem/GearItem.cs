/*
 * Base gear button holding a GearVO and a write-only selection flag, with RefreshData and
 * RefreshColor as virtual hooks that the gear item subclasses override and, in GearFullInfoItem,
 * chain back to. SetFastValue sets GearVO with token 0 and IsSelected with token 1.
 */
using Game;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Controls.GearItem
{
    using UserInterface.Components;
    using UserInterface.Bridges;
    using UserInterface.Controls.CommonMisc;
    using UserInterface.Utilities;
    using Ixtarex.Aspects;
    using System;

    public class GearItem : ButtonBase, IFastAccess
    {
        public GearVO GearVO { get; set; }
        public bool IsSelected { private get; set; }

        public GearItem()
        {
        }

        virtual protected void RefreshData()
        {
          
        }

        virtual protected void RefreshColor()
        {
         
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                case 0: GearVO = (global::UserInterface.Bridges.PlayerProfile.VO.GearVO)value; break;
                case 1: IsSelected = (global::System.Boolean)value; break;
            }
        }
    }
}
