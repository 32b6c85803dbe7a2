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
        public float LevelPercent { set { LevelProgressBar.SetProgress(value); } }
        /// <summary>
        /// Only true shows the level-up text; false sets the end text to an empty string.
        /// </summary>
        public bool HasLeveledUp { set { LevelProgressBar.SetEndText((value == true) ? TDictionary.GetDictionary("KEY_Battle_End_Screen_Level_Up") : ""); } }
        public int Glow { set { SetFastIntField("glow", value); } }
        public bool IsEmpty { set { SetFastBoolField("isEmpty", value); } }
        public TextBase LevelUpTF { get; private set; }

        public Sprite AssetLevelUp { get; private set; }
        public ProgressBar LevelProgressBar { get; private set; }

        /// <summary>
        /// The display must contain levelUp, assetLevelUp and levelProgressBar, which are looked up
        /// by name here.
        /// </summary>
        public VictoryRewardChampionItem() : base()
        {
            LevelUpTF = new TextBase();
            LevelUpTF.SetFast(this.GetFastObject("levelUp"));
            LevelUpTF.TextColor = 0xFFFFA427;
            LevelUpTF.Bold = true;
            AssetLevelUp = GetFastSprite("assetLevelUp");
            LevelProgressBar = GetFastObject<ProgressBar>("levelProgressBar");
            LevelProgressBar.SetEndTextReverse();
        }

        protected override void RefreshEmptyDisplay()
        {
            // The empty object is copied into m_item before the base refresh, so the base draws
            // from empty data; the level-up text is cleared afterwards.
            TWOMatch_Player.EMPTY_CHAWA_OBJECT.CopyTo(m_item);
            base.RefreshEmptyDisplay();
            LevelUpTF.SetText("");
        }

        private void DisplayExperience()
        {
            InGameItemCounter counter = CounterManager.sharedManager.GetCounterByFullID(GetKeyForExperience(m_experience));

            // When no counter matches the experience key, the text keeps its previous value and
            // only a warning is logged.
            if (counter == null)
            {
                UILog.LogWarning("A VictoryRewardChampionItem never displays Experience #" + m_experience);
            }
            else
            {
                SetText(counter.GetTitle());
            }
        }
        public void PlayExpVFX()
        {
            // m_expVFX holds only the latest effect. It is placed under levelUp at its own depth
            // plus 3.
            m_expVFX = VFXManager.sharedManager.PlayVFX("LevelUpEffect", true, GetFastObject("levelUp"), int.MaxValue, 0);
            int Depth = (int)m_expVFX.GetFastValue("depth");
            GetFastObject("levelUp").AddChildAt(m_expVFX, Depth +3);
        }


        public void ReleaseExpVFX()
        {
            // Once the field is null, further calls do nothing.
            if (m_expVFX != null)
            {
                m_expVFX.StopAllParticles();
                VFXManager.sharedManager.ReleaseVFX(m_expVFX);
                m_expVFX = null;
            }            
        }

        private void ExpTweenCompleteHandler(UserInterface.Utilities.ITween tween, object param)
        {
            ReleaseExpVFX();
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
    }
}
