using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Components;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;

namespace UserInterface.Menus.PowerUp.Controls
{
    /// <summary>
    /// Champion item for Evolution information
    /// </summary>
    public class EvolutionChampionItem : ChampionPortraitItem, IFastAccess
    {
        #region public props

        /// battle pass the current star for evolution
        /// <note>If is equal with -1 will hide the star asset</note> 
        public int EvolutionStar { private get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// ------------------------------------------
        /// Asset Empty star Champion Item
        /// ------------------------------------------
        public UserInterface.Controls.StarComponent.LinearStarComponent EmptyStarAsset { [MethodImpl(MethodImplOptions.NoInlining)] private set; get; }

        #endregion ///---- public props ----

        /// <summary>
        /// EvolutionStar has a private getter, so code outside this class can assign the star but
        /// never read it back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EvolutionChampionItem()
        {
        }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an IFastAccess
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value) { }
    }
}
