/*
 * Defines a popup for a single skill and the sprite for one skill entry inside it, and both take a
 * SkillVO when built. The popup's Show only defers to PopUp, and its close handler just calls
 * Close.
 */
#region

using Ixtarex.Aspects;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;

#endregion

namespace UserInterface.Menus.Inventory.Controls
{
    /// <summary>
    /// One skill entry inside the skill detail popup, built from a single SkillVO.
    /// </summary>
    internal class ChampionSkillDetailItem : Sprite, IFastAccess
    {
        private Sprite mc_content;
        private TextBase tf_skillName;
        private Sprite mc_amountHolder;
        private BitmapBase mc_ring;

        public ChampionSkillDetailItem(SkillVO skillVo)
        {
        }

        /// <summary>
        /// Implemented explicitly, so SetFastValue can be called only through an IFastAccess
        /// reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }

    /// <summary>
    /// Popup showing the details of one skill. Its close button closes it.
    /// </summary>
    public class ChampionInventorySkillDetailPopUp : PopUp, IFastAccess
    {
        TextBase tf_title;
        TextBase tf_skillDetail;
        /// <summary>
        /// Typed as the entry sprite above, so the popup holds one skill entry.
        /// </summary>
        ChampionSkillDetailItem mc_skillItem;

        public ChampionInventorySkillDetailPopUp(SkillVO skillVo)
        {
        }

        public override void Show()
        {
            // All showing behaviour comes from PopUp's own Show.
            base.Show();
        }

        protected override void RegisterEventListeners()
        {
        }

        protected override void UnregisterEventListeners()
        {
        }

        /// <summary>
        /// Has the TouchEventArgs handler signature, so it can be attached to a button's TouchEnd
        /// event.
        /// </summary>
        private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Close();
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
