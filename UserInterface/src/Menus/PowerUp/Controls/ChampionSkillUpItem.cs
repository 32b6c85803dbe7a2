/*
 * Holds one champion skill's display as a sprite; the constructor takes the skill before and after
 * leveling, and PlayAnimation shows the item and plays a sound only once a tween calls back.
 */
#region Namespaces

#region Unity Namespaces

using Game;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Bridges.Sound;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;

#endregion

#endregion

namespace UserInterface.Menus.PowerUp.Controls
{
    internal class ChampionSkillUpItem : Sprite
    {
        private Sprite mc_content = null;
        private TextBase tf_skillName = null;

        private Sprite mc_amountHolder = null;
        private TextBase tf_amount = null;

        private BitmapBase mc_ring = null;

        public ChampionSkillUpItem(Bridges.PlayerProfile.VO.SkillVO originalVo, Bridges.PlayerProfile.VO.SkillVO leveledUpVo)
        {
        }

        /// <summary>
        /// Visibility and the stats-increase sound are applied from the tween callback, not at call
        /// time.
        /// </summary>
        public void PlayAnimation(SoundBridge soundBridge)
        {
            TweenMax.To(1.99f, (ITween tween, object param) =>
            {
                Visible = true;
                // soundBridge is captured by the lambda and first used here, so a null bridge
                // throws only when the tween calls back, not when PlayAnimation runs.
                soundBridge.PlaySFX(SoundEffectsConstants.STATS_INCREASE);

            }, param => { });
        }

   }
}
