/*
 * Declares a champion-selection portrait on top of ChampionPortraitItem. It adds two write-only
 * properties, a red-dot asset and a free-champion flag, and their empty setters discard whatever
 * is assigned.
 */
using System.Runtime.CompilerServices;

using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI;

using UserInterface.Components;
using UserInterface.Controls.ChampionPortraitItem;

using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;
namespace UserInterface.Menus.MOBA.Controls
{
    /// <summary>
    /// Designer code for MobaChampionSelectionChampionPortraitItem component.
    /// </summary>
    public class MobaChampionSelectionChampionPortraitItem : ChampionPortraitItem, IFastAccess
    {
        #region public properties

        /// <summary>
        /// There is no getter, so the red-dot asset cannot be read back from this item.
        /// </summary>
        public AssetBase AssetRedDot { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        /// <summary>
        /// A write-only flag; assigning it leaves the item unchanged.
        /// </summary>
        public bool IsFreeChampion { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        #endregion //---- public properties ----

        #region constructor
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MobaChampionSelectionChampionPortraitItem()
        {
        }

        #endregion //---- constructor ----
        /// <summary>
        /// An explicit IFastAccess member; it ignores token, level and value.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
