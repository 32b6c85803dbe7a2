/*
 * One tappable skill slot inside a GuardianLevelItem row. It keeps the skill data, slot index and
 * current level, and recolours its label from the lock state and from whether the level has
 * reached the skill's unlockLevel. Touch listeners are attached when the slot joins the stage and
 * removed when it leaves. A tap on the hit zone or on the details button calls the action the
 * parent row assigned, passing the slot itself as sender and null arguments.
 */
namespace UserInterface.Menus.GuildWar.Controls
{
	using Game;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using UserInterface.Managers;
    using UserInterface.Components;
    using UserInterface.Utilities;
    using System;
    
	internal class GuardianSkillItem : Sprite
    {
        private bool _isUnlocked;
        private SkillData _skillData;
        private int _index;
        private int _skillLevel;
        private Action<object, ListViewItemEventArgs> _mainTouchEnd;
        private Action<object, ListViewItemEventArgs> _detailTouchEnd;
        private BitmapBase mc_selectedAsset;
        private Sprite mc_contentHolder;
        private BitmapBase mc_background;
        private TextBase tf_label;
        private Sprite mc_hitZone;

		public bool IsSelected 
        {
            set 
            {
                this.mc_selectedAsset.Visible = value;
            }
        }

        public bool IsUnlocked 
        {
            set 
            {
                this._isUnlocked = value;
                // Re-running the SkillLevel setter recolours the label for the new lock state.
                this.SkillLevel = this._skillLevel;
            }
        }

        public SkillData SkillData 
        {
            set 
            {
               	this._skillData = value;
               	this.tf_label.Text = LocalizationManager.GetString(value.LocId);
                this.mc_background.Visible = true;
            }
        }

        public int SkillLevel 
        {
            get
            {
                return this._skillLevel;
            }
            internal set 
            {
                this._skillLevel = value;
                // There are four colour choices. A locked slot uses the last constant; an unlocked
                // slot with no data uses the first. An unlocked slot whose level is at or above
                // unlockLevel uses the second, and one below it uses uint.MaxValue. For example,
                // unlockLevel 3 with level 2 gives uint.MaxValue.
                this.tf_label.TextColor = this._isUnlocked ? (this._skillData == null ? (uint)16777215 : this._skillLevel >= this._skillData.unlockLevel ? (uint)6095043 : uint.MaxValue) : (uint)16777176;
            }
        }

        public int Index 
        {
            get
            {
                return this._index;
            }
            internal set 
            {
                this._index = value;
            }
        }

        public Action<object, ListViewItemEventArgs> MainTouchEnd
        {
            get
            {
                return this._mainTouchEnd;
            }
            internal set
            {
                this._mainTouchEnd = value;
            }
        }

        public Action<object, ListViewItemEventArgs> DetailTouchEnd
        {
            get
            {
                return this._detailTouchEnd;
            }
            internal set
            {
                this._detailTouchEnd = value;
            }
        }

        public GuardianSkillItem()
        {
            this.RemovedFromStage += new EventHandler(this.onRemovedFromStageHandler);
            this.AddedToStage += new EventHandler(this.onAddedToStageHandler);
        }
        
        private void onRemovedFromStageHandler (object sender, EventArgs e)
        {
            this.mc_hitZone.TouchEnd -= new TouchEventHandler(this.HitzoneTouchEndHandler);
            if (this._skillData != null)
                ((Sprite)this.tf_label.GetChildByName("mc_detailsButton")).TouchEnd -= new TouchEventHandler(this.DetailsButtonTouchEndHandler);
        }
        
        private void onAddedToStageHandler(object sender, EventArgs e)
        {
            this.mc_hitZone.TouchEnd += new TouchEventHandler(this.HitzoneTouchEndHandler);
            // The details button sits inside the label and is only hooked if skill data exists
            // when the slot joins the stage, so SkillData must be set before the slot is added.
            if (this._skillData != null)
                ((Sprite)this.tf_label.GetChildByName("mc_detailsButton")).TouchEnd += new TouchEventHandler(this.DetailsButtonTouchEndHandler);
        }
        
        private void HitzoneTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            Action<object, ListViewItemEventArgs> action = this._mainTouchEnd;
            if(action != null)
                action(this, null);
        }
        
        /// <summary>
        /// Assumes the third ancestor is the owning GuardianLevelItem and records this slot's index
        /// there before the callback runs.
        /// </summary>
        private void DetailsButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
            ((GuardianLevelItem)this.Parent.Parent.Parent).SelectedSkillIndex = this._index;
            Action<object, ListViewItemEventArgs> action = this._detailTouchEnd;
            if(action != null)
                action(this, null);
            // Stops the touch from reaching any further listeners once the details tap has been
            // handled.
            touchEvent.StopImmediatePropagation();
        }
        
        public void RefreshDisplay()
        {
            if(this._skillData == null)
                return;
            // Overwrites the skill name with the localized SKILL_LEVEL pattern filled with
            // unlockLevel. It also marks the owning row as current when this slot's level equals
            // that unlockLevel.
            this.tf_label.Text = string.Format(LocalizationManager.GetString("SKILL_LEVEL"), this._skillData.unlockLevel);
            ((GuardianLevelItem)this.Parent.Parent.Parent).IsCurrentRow = this._skillLevel == this._skillData.unlockLevel;
        }
    }
}
