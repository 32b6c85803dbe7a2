using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Components;
using DisplayObject = Ixtarex.Engine.UI.Flash.Display.DisplayObject;
using Sprite = Ixtarex.Engine.UI.Flash.Display.Sprite;
using UserInterface.Bridges.PlayerProfile.VO;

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

        /// ------------------------------------------
        /// The materials list's row: the material it shows (its Type, -1 for an empty slot), or
        /// the champion it shows (IsChampion), whether the material is there (HasMaterial), a
        /// fake row, its progress, and whether it is a preview or shows its requirement
        /// ------------------------------------------
        public int Type { get; set; }

        public ChampionVO Champion { get; set; }

        public bool IsChampion { get; set; }

        public bool HasMaterial { get; set; }

        public bool IsFake { get; set; }

        public float Progress { get; set; }

        public bool IsPreview { get; set; }

        public bool ShowRequirement { get; set; }

        /// <summary>
        /// The row shows no champion.
        /// </summary>
        public void ClearChampion()
        {
            Champion = null;
        }

        /// <summary>
        /// Hides the row's burn mark (a material used up), and its count.
        /// </summary>
        public void HideBurn()
        {
            mc_burn.Visible = false;
        }

        public void HideCount()
        {
            tf_count.Visible = false;
        }

        private Sprite mc_burn;
        private TextBase tf_count;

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
