/*
 * Declares a SoloScenarioItem variant with static width bounds, a reward, difficulty string ids
 * and overrides of the base's setup, handler, background and refresh members, none of which call
 * their base versions.
 */
using System.Collections.Generic;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Menus.SOLO.WorldMap.Controls;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
namespace UserInterface.Menus.Tower.Controls
{
    public class TowerScenarioItem : SoloScenarioItem, IFastAccess
    {
        internal static float BG_WIDTH_MAX;
        internal static float BG_WIDTH_MIN;
        private RewardVO att;
        private string[] _difficultyLocIds;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;
        /// <summary>
        /// Only the setter is overridden, so reads of BgWidth still go to the base getter, while
        /// writes land in this setter and never reach the base one.
        /// </summary>
        public override float BgWidth
        {
            set
            {
            }
        }
        public RewardVO UnlockReward
        {
            set
            {
            }
        }
        protected override void Init()
        {
        }
        protected override void AddHandlers()
        {
        }
        protected override void RemoveHandlers()
        {
        }
        protected override void DropInfoBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        protected override void DifficultyTouchEndHandler(object sender, TouchEventArgs touchEven)
        {
        }
        /// <summary>
        /// C# takes an optional argument's default from the declaration the caller sees, so a call
        /// through a SoloScenarioItem reference uses the base's default for isChina, not this
        /// false.
        /// </summary>
        public override void RefreshBackground(bool isChina = false)
        {
        }
        protected override void MissionItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }
        public override void RefreshControls()
        {
        }
        private void HintTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        public TowerScenarioItem()
        {
        }
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
