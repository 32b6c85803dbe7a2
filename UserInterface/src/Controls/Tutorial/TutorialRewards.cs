/*
 * A tutorial container with a title, a glow bitmap and a list of RewardVO items. It overrides
 * Init, the event-listener pair, Show and Hide. Padding between rewards comes from the text
 * position: exactly 33 for "left" or "right", otherwise the reward width minus 64.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;

namespace UserInterface.Controls.Tutorial
{
    public class TutorialRewards : ContainerBase, IFastAccess
    {
        private float _rewardWidth;

        private string _textPosition;

        private List<RewardVO> _rewards;

        private TextBase tf_title;

        private BitmapBase mc_glow;

        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// The comparison is exact and case-sensitive, so null, "Left" or any other value falls to
        /// the width-based branch.
        /// </summary>
        private float _rewardPadding
        {
            get
            {

                if (_textPosition == "left" || _textPosition == "right")
                {
                    // This fixed gap does not depend on _rewardWidth.
                    return 33.0f;
                }

                // With a _rewardWidth of 100 this gives 36; a width under 64 gives a negative
                // padding.
                return _rewardWidth - 64.0f;
            }
        }

        public string TextPosition { set { } }

        public List<RewardVO> Rewards { set { } }

        public TutorialRewards()
        {
        }

        protected override void Init()
        {
        }

        protected override void RegisterEventListeners()
        {
        }

        protected override void UnregisterEventListeners()
        {
        }

        public override void Show()
        {
        }

        public override void Hide()
        {
        }

        private void HideEnd(object sender)
        {
        }

        /// <summary>
        /// Takes ListViewItemEventArgs, so it fits a list's per-item data event.
        /// </summary>
        private void RewardsItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
