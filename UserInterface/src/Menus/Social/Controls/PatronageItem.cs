/*
 * Shows one quest as a list item: a sprite that holds the quest value object, with child widgets
 * for a description text, a progress bar with its own text, and a background bitmap. Handing it a
 * quest through ItemVO stores the quest and redraws at once through RefreshDisplay. It also takes
 * part in the engine's fast-access value setting through IFastAccess.
 */
#define ENABLE_LOGS
#define ENABLE_ERRORS
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Bridges.Social;
using UserInterface.Controls.CommonMisc;
using UserInterface.Controls.Social;

using UserInterface.Bridges;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile.VO;
namespace UserInterface.Menus.Social.Controls
{
	using Ixtarex.Aspects;
	
	public class PatronageItem : Sprite, IFastAccess
	{
		#region Accessors
		/// <summary>
		/// Write-only, with no getter. Each assignment, even of the same quest, replaces _itemVO
		/// and runs RefreshDisplay synchronously before it returns.
		/// </summary>
		public QuestVO ItemVO
		{
			set
			{
				_itemVO = value;
				RefreshDisplay();
			}
		}
		#endregion
		
		#region Fields
		private QuestVO _itemVO;
		#endregion
		
		#region UI

		protected Sprite mc_content;
		
		protected TextBase tf_desc;
		
		protected ProgressBar cmp_progress;
		
		protected TextBase tf_progress;
		
		protected BitmapBase mc_background;
		
		#endregion

		#region Constructors
		public PatronageItem()
		{
			// constructor
		}
		
		#endregion
		
		#region Event Handlers
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddedToStageHandler(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemovedFromStageHandler(object sender, EventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RewardItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RewardItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		
		#endregion
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshDisplay()
		{
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void PlayRewardAnimation()
		{
		}
		#region IFastAccess Members

        [MethodImpl (MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            // Every token falls to the default case, so a fast-value write through this interface
            // leaves the item's fields and widgets unchanged.
            switch(token)
            {
            	default:                
                    break;
            }
        }

        #endregion
	}
}
