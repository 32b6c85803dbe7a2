/*
 * One row of a guardian skill tree: a level header plus up to four GuardianSkillItem children
 * placed in a two-by-two grid inside mc_vfxHolder. The owner sets VfxManager first, because that
 * setter creates the effect list, then feeds in skills, level, lock state and cost through
 * setters. Several of these end in UnlockAnimation, which either spreads the unlocked state to the
 * children or plays the unlock effect. Taps on a child come back through ListItemTouchEndHandler
 * and ListItemDetailTouchEnd, which mark the selection and pass the slot index and skill id to the
 * owner's callbacks.
 */
namespace UserInterface.Menus.GuildWar.Controls
{
	using System;
    using Ixtarex.Engine;
	using Game;
    using Ixtarex.Engine.UI.Controls;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Media;
    using Ixtarex.Engine.UI.VFX;
	using Ixtarex.OnlinePlatform;
    using UserInterface.Controls.CommonButtons;
    using UserInterface.Managers;
    using UserInterface.Utilities;
	using UserInterface.Components;
    using System.Collections.Generic;
    
	internal partial class GuardianLevelItem : Sprite
    {
    	/// <summary>
    	/// The last child tapped; the SkillData setter uses it to restore the selection highlight
    	/// after refreshing the children.
    	/// </summary>
    	private GuardianSkillItem SelectedSkill;
	    private GuardianLevelItem.SelectSkillDelegate _selectSkillMethod;
    	private GuardianLevelItem.SelectSkillDelegate _showDetailsMethod;
    	private GuardianLevelItem.SelectSkillDelegate _unlockAnimationFinishedMethod;
    	private bool _isUnlocked;
    	private bool _isCurrentRow;
	    /// <summary>
	    /// Null means no upgrade cost is pending, and UnlockAnimation only updates children or
	    /// plays the effect while this is null.
	    /// </summary>
	    private Nullable<int> _upgradeCost;
    	private int _itemIndex;
    	private SkillData[] _skills;
	    private int _skillLevel;
    	private int _selectedSkillIndex;
		protected VFXManager _vfxManager;
    	protected System.Collections.Generic.List<VFX> list_vfxInstances;
		private TextBase tf_lockedLabel;
		private Sprite mc_locked;
		private TextBase tf_upgradeLabel;
	    private TextBase tf_newSkill;
    	private TextBase tf_title;
    	private BitmapBase mc_titleSeparator;
    	private TextBase tf_level;
    	private WorldDisplay mc_vfxHolder;
    	private VFX vfx_instance;
    	private VFX vfx_instance_unlock;
        /// <summary>
        /// Receives a slot index and that slot's skill id; the select, details and unlock-finished
        /// callbacks all share this shape.
        /// </summary>
        public delegate void SelectSkillDelegate(int index, string id);

        /// <summary>
        /// Receives the skill slot index (0..3) and that skill's id to upgrade.
        /// </summary>
        public delegate void UpgradeSkillDelegate(int index, string id);

		public GuardianLevelItem.SelectSkillDelegate SelectSkillMethod 
        {
            set 
            {
                this._selectSkillMethod = value;
            }
        }

		public GuardianLevelItem.SelectSkillDelegate UnlockAnimationFinishedMethod 
        {
            set 
            {
                this._unlockAnimationFinishedMethod = value;
            }
        }

		public GuardianLevelItem.SelectSkillDelegate ShowDetailsMethod 
        {
            set 
            {
                this._showDetailsMethod = value;
            }
        }

		public GuardianLevelItem.UpgradeSkillDelegate UpgradeMethod 
        {
            set 
            {
                this.mc_locked.Visible = !this._isUnlocked;
            }
        }

        public bool IsUnlocked 
        {
            set 
            {
               	// Locking clears the pending cost and hides its label, so a cost set earlier has
               	// to be set again after the row unlocks.
               	this._isUnlocked = value;
               	this.mc_locked.Visible = !this._isUnlocked;
               	if (!this._isUnlocked) 
               	{
                 	this._upgradeCost = null;
                   	this.tf_upgradeLabel.Visible = false;
                   	if (this._isCurrentRow) 
                   	{
                     	// Only the current row shows the locked label, formatted with the stored
                     	// skill level, so SkillLevel should be set before this setter for the
                     	// number to be right.
                     	this.tf_lockedLabel.Text = string.Format(LocalizationManager.GetString("UNLOCK_LEVEL"), this._skillLevel);
                   	}
               	}
               	this.tf_title.Visible = this._isUnlocked;
               	this.mc_titleSeparator.Visible = this._isUnlocked;
               	this.tf_level.Visible = this._isUnlocked;
               	// This runs on every assignment, even when the value is unchanged, so setting
               	// false on a locked row stops the current unlock effect and starts a new one.
               	this.UnlockAnimation();
            }
        }

        public bool IsCurrentRow 
        {
            set 
            {
                // Acts only on a change; because the field starts false, setting false first does
                // nothing.
                if (this._isCurrentRow != value) 
                {
                    this._isCurrentRow = value;
                    this.tf_lockedLabel.Visible = value && !this._isUnlocked;
                }
            }
        }

        public Nullable<int> upgradeCost 
        {
            set 
            {
               	this._upgradeCost = value;
               	if (this._isCurrentRow) 
               	{
                 	// The label is shown only on the current row, so IsCurrentRow must be set
                 	// before the cost for the label to appear; the cost is stored either way. A
                 	// cost of 250, for example, fills the localized UPGRADE_COSTS pattern's
                 	// placeholder with 250.
                 	this.tf_upgradeLabel.Visible = value != null;
                   	if (value != null) 
                   	{
                     	this.tf_upgradeLabel.Text = string.Format(LocalizationManager.GetString("UPGRADE_COSTS"), value);
                   	}
               	}
            }
        }

        public int ItemIndex
        {
            set
            {
                this._itemIndex = value;
                // Each assignment creates and adds a new child. _skills must already hold this
                // slot, so SkillData is set before ItemIndex, and the alpha reflects the lock
                // state only at this moment.
                GuardianSkillItem item = (GuardianSkillItem)Library.CreateInstance("GuardianSkillItem", null);
                item.Alpha = this._isUnlocked ? 1f : 0.5f;
                item.Name = value.ToString();
                item.SkillData = this._skills[value];
                item.SkillLevel = this._skillLevel;
                item.Index = value;
                item.MainTouchEnd = new Action<object, ListViewItemEventArgs>(this.ListItemTouchEndHandler);
                item.DetailTouchEnd = new Action<object, ListViewItemEventArgs>(this.ListItemDetailTouchEnd);
                Vector2 vector2 = new Vector2();
                // Even slots sit in the left column at x 5 and odd slots at x 182. Slots 0 and 1
                // use y 4 and slots 2 and 3 use y 73, which gives positions (5,4), (182,4), (5,73)
                // and (182,73).
                if (value % 2 == 0)
                {
                    vector2.X = 5f;
                }
                else
                    vector2.X = 182f;
                vector2.Y = value >= 2 ? 73f : 4f;
                item.SetPosition(vector2.X, vector2.Y);
                // Inserting at position 0 puts the newest child first in the holder's list, so
                // loops that walk children by position see them in the reverse of the order they
                // were added.
                this.mc_vfxHolder.AddChildAt(item, 0);
            }
        }

        public SkillData[] SkillData
        {
            set
            {
                // A null array is replaced by four default SkillData objects so the index lookups
                // below still find an entry for each slot.
                if (value == null)
                {
                    this._skills = new SkillData[4];
                    for (int index = 0; index < 4; ++index)
                        this._skills[index] = new SkillData();
                }
                else
                    this._skills = value;
                for (int index = 0; index < 4; ++index)
                {
                    // Only the first four children are touched, and any child that is not a
                    // GuardianSkillItem is skipped.
                    if (index < this.mc_vfxHolder.NumChildren && this.mc_vfxHolder.GetChildAt(index) is GuardianSkillItem)
                    {
                        ((GuardianSkillItem)this.mc_vfxHolder.GetChildAt(index)).SkillLevel = this._skillLevel;
                        ((GuardianSkillItem)this.mc_vfxHolder.GetChildAt(index)).SkillData = this._skills[index];
                        ((GuardianSkillItem)this.mc_vfxHolder.GetChildAt(index)).IsUnlocked = this._isUnlocked;
                        // The remembered selection is highlighted again and every other refreshed
                        // child has its highlight cleared.
                        if (SelectedSkill != null && index == SelectedSkill.Index)
                            SelectedSkill.IsSelected = true;
                        else
                        {
                            ((GuardianSkillItem)this.mc_vfxHolder.GetChildAt(index)).IsSelected = false;
                        }
                    }
                }
                this.UnlockAnimation();
            }
        }

        public int SkillLevel
        {
            set
            {
                this._skillLevel = value;
                // The localized SKILL_LEVEL pattern receives the new level, and the same level is
                // then passed to the first four skill children so they can recolour their labels.
                this.tf_level.Text = string.Format(LocalizationManager.GetString("SKILL_LEVEL"), value);
                for (int index = 0; index < 4; ++index)
                {
                    if (index < this.mc_vfxHolder.NumChildren && this.mc_vfxHolder.GetChildAt(index) is GuardianSkillItem)
                        ((GuardianSkillItem)this.mc_vfxHolder.GetChildAt(index)).SkillLevel = value;
                }
                if (this._isUnlocked || value < this._skillLevel)
                    return;
                this.IsUnlocked = true;
            }
        }
        /// <summary>
        /// Written by a GuardianSkillItem when its details button is tapped, just before the
        /// details callback runs.
        /// </summary>
        public int SelectedSkillIndex
        {
            get
            {
                return this._selectedSkillIndex;
            }
            internal set
            {
                this._selectedSkillIndex = value;
            }
        }
        public VFXButton UpgradeButton { internal set; get; }

		public VFXManager VfxManager 
        {
            set 
            {
               	this._vfxManager = value;
               	this.list_vfxInstances = new System.Collections.Generic.List<VFX>();
            }
        }

		public GuardianLevelItem()
        {
           	this._isCurrentRow = false;
           	this._isUnlocked = false;
           	this._upgradeCost = null;
           	this.AddedToStage += new EventHandler(this.OnAddedToStageHandler);
           	this.RemovedFromStage += new EventHandler(this.onRemovedFromStageHandler);
        }
        
        private void OnAddedToStageHandler(object sender, EventArgs e)
        {
           	this.tf_lockedLabel.Visible = this._isCurrentRow && !this._isUnlocked;
           	this.UnlockAnimation();
        }

        private void onRemovedFromStageHandler(object sender, EventArgs e)
        {
        }
        
        public override void Dispose()
        {
          	base.Dispose();
        }
        
        private void UpgradeButtonTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }
        
        private void onItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }
        
        /// <summary>
        /// The root argument is not read; the method only reassigns each slot's SkillData to the
        /// matching child, and returns at once if no skills have been set.
        /// </summary>
        public void Refresh(RootManager root)
        {
            if (this._skills == null)
                return;
            for (int index = 0; index < 4; ++index)
            {
                GuardianSkillItem child = index < this.mc_vfxHolder.NumChildren ? this.mc_vfxHolder.GetChildAt(index) as GuardianSkillItem : null;
                if (child != null)
                    child.SkillData = this._skills[index];
            }
        }
        
        private void OnClipEndHandler(object sender, AnimatorEventArgs e)
        {
        }

		public void ReleaseVFX()
        {
            // Each instance is stopped and cleared but stays in the list.
            for (int index = 0; index < this.list_vfxInstances.Count; ++index)
            {
                this.list_vfxInstances[index].Stop();
                this.list_vfxInstances[index].Clear();
            }
        }
        
        internal void UnlockAnimation()
        {
           	// Only one unlock effect is tracked at a time. The earlier one is stopped before the
           	// method decides again, though it stays in list_vfxInstances so ReleaseVFX can still
           	// reach it.
           	if (this.vfx_instance != null) 
           	{
                this.vfx_instance.Stop();
                this.vfx_instance = null;
            }
            if (this._upgradeCost == null) 
            {
                if (this._isUnlocked) 
                {
                    // An unlocked row passes its state to every child so each one recolours its
                    // label.
                    for (int index = 0; index < this.mc_vfxHolder.NumChildren; ++index)
                        ((GuardianSkillItem)this.mc_vfxHolder.GetChildAt(index)).IsUnlocked = this._isUnlocked;
                }
                else
                {
                    // A locked row gets a new chapter-unlock effect parented to the holder, set to
                    // the manager's quality and tracked in list_vfxInstances; this needs
                    // VfxManager to have been assigned.
                    this.vfx_instance = this._vfxManager.CreateVFX("MenusUI.swf", "assets_flash_vfx_chapterunlock");
                    vfx_instance.Init(mc_vfxHolder);
                    vfx_instance.AddToParent();
                    vfx_instance.SetPosition(0f, 0f);
                    vfx_instance.SetQuality(_vfxManager.Quality);
                    vfx_instance.SetRotation(0f, 0f);
                    vfx_instance.Show();
                    list_vfxInstances.Add(vfx_instance);
                    vfx_instance.Start();
                }
            }
        }

        private void ListItemTouchEndHandler(object sender, ListViewItemEventArgs args)
        {
            if(!(sender is GuardianSkillItem))
                return;
            GuardianSkillItem guardianSkillItem = sender as GuardianSkillItem;
            // Only the tapped slot keeps the highlight. The select callback, if there is one, then
            // receives the slot index and the id from _skills at that index.
            for(int index = 0; index < 4; ++index)
            {
                GuardianSkillItem child = (GuardianSkillItem)this.mc_vfxHolder.GetChildAt(index);
                if(child != null)
                    child.IsSelected = index == guardianSkillItem.Index;
            }
            SelectedSkill = guardianSkillItem;
            SelectSkillDelegate selectskillmethod = _selectSkillMethod;
            if(selectskillmethod == null)
                return;
            selectskillmethod(guardianSkillItem.Index, this._skills[guardianSkillItem.Index].SkillID);
        }
        
        private void ListItemDetailTouchEnd(object sender, ListViewItemEventArgs args)
        {
            if(!(sender is GuardianSkillItem))
                return;
            // Unlike the main tap, this leaves the highlight and SelectedSkill untouched and only
            // passes the slot and id to the details callback.
            int index = (sender as GuardianSkillItem).Index;
            GuardianLevelItem.SelectSkillDelegate showdetailsmethod = this._showDetailsMethod;
            if(showdetailsmethod == null)
                return;
            showdetailsmethod(index, this._skills[index].SkillID);
        }
    }
}
