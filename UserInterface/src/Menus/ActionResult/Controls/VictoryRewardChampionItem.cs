/*
 * Champion portrait item for victory rewards that shows experience as text, a level progress bar
 * with an optional level-up label, and a level-up visual effect. The constructor creates a bold
 * text field inside the "levelUp" object and looks up the level-up sprite and the progress bar, so
 * the property setters that use them depend on it having run. PlayExpVFX adds an effect under
 * "levelUp", and ReleaseExpVFX stops and returns it; a tween completion handler also calls
 * ReleaseExpVFX.
 */
using System;
using System.Collections.Generic;
using UserInterface.Controls.ChampionPortraitItem;
using UserInterface.Components;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Managers;
using UserInterface.Utilities;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.VFX;

namespace UserInterface.Menus.ActionResult.Controls
{
    public partial class VictoryRewardChampionItem : ChampionLevelUpPortraitItem, IFastAccess
    {
        // Public
            
        public int Experience { set { m_experience = value; DisplayExperience(); } }
        public float LevelPercent { set { LevelProgressBar.Percent = value; } }
        /// <summary>
        /// True shows the localized level-up string as the bar label; false clears the label to an
        /// empty string.
        /// </summary>
        public bool HasLeveledUp { set { LevelProgressBar.Label = (value == true) ? LocalizationManager.GetString("KEY_Battle_End_Screen_Level_Up") : ""; } }
        public int Glow { set { SetFastIntField("glow", value); } }
        public bool IsEmpty { set { SetFastBoolField("isEmpty", value); } }
        public TextBase LevelUpTF { get; private set; }

        public Sprite AssetLevelUp { get; private set; }
        public ProgressBar LevelProgressBar { get; private set; }

        public VictoryRewardChampionItem() : base()
        {
            LevelUpTF = new TextBase();
            this.GetFastObject("levelUp").AddChild(LevelUpTF);
            LevelUpTF.TextColor = 0xFFFFA427;
            LevelUpTF.Bold = true;
            AssetLevelUp = GetFastObject<Sprite>("assetLevelUp");
            LevelProgressBar = GetFastObject<ProgressBar>("levelProgressBar");
            LevelProgressBar.SetEndTextReverse();
        }

        protected override void RefreshEmptyDisplay()
        {
            // The level-up text is cleared after the base refresh.
            base.RefreshEmptyDisplay();
            LevelUpTF.SetText("");
        }

        private void DisplayExperience()
        {
            // A negative experience is never shown: the text keeps its previous value and only a
            // warning is logged.
            if (m_experience < 0)
            {
                Ixtarex.Log.Warning("A VictoryRewardChampionItem never displays Experience #" + m_experience, "UI", "");
            }
            else
            {
                SetText(m_experience.ToString());
            }
        }
        public void PlayExpVFX()
        {
            // The effect is placed in world space under "levelUp", then re-added three depth steps
            // above the depth it reports.
            m_expVFX = vfxManager.AddVFX("LevelUpEffect", GetFastObject("levelUp"), VFXRenderMode.WorldSpace, true);
            int Depth = m_expVFX.Depth;
            GetFastObject("levelUp").AddChildAt(m_expVFX, Depth +3);
        }


        public void ReleaseExpVFX()
        {
            // The null check makes a second call, or a call before any effect was played, do
            // nothing; clearing the field keeps the same instance from being released twice.
            if (m_expVFX != null)
            {
                m_expVFX.Stop();
                vfxManager.ReleaseInstance(m_expVFX);
                m_expVFX = null;
            }            
        }

        /// <summary>
        /// Frees the effect when a tween signals completion; the tween and its parameter are not
        /// used.
        /// </summary>
        private void ExpTweenCompleteHandler(Ixtarex.Engine.UI.Animation.Tween.ITween tween, object param)
        {
            ReleaseExpVFX();
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
    }
}
