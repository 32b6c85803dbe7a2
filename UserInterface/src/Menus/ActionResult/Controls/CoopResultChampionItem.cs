/*
 * Champion portrait item for co-op results that adds nothing to its base class; its fast-access
 * value hook ignores every call.
 */
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Components;
using UserInterface.Utilities;
using Ixtarex.Aspects;

namespace UserInterface.Menus.ActionResult.Controls
{
    public class CoopResultChampionItem : ChampionPortraitItem, IFastAccess
    { 
        public CoopResultChampionItem()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
    }
}
