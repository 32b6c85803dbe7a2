/*
 * Shows a roadmap milestone goal pop-up and ties its touch input to the menu's focus. The
 * constructor keeps the inventory bridge singleton. While the pop-up has focus, the slide zone is
 * made touchable and reports move ends, and the close and hint buttons, looked up by name under
 * mc_actionHolder, get touch handlers; losing focus removes those handlers. The lifecycle
 * overrides only pass control to the base menu.
 */
using UserInterface.Components;
using UserInterface.Menus.ActivityJournal;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Animation;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;

using UserInterface.Bridges.PlayerProfile;
using Game;
using Ixtarex.Aspects;
using UserInterface.Controls.CommonButtons;

namespace UserInterface.Menus.ActivityJournal
{
	/// <summary>
	/// Roadmap pop-up for milestone goals. While it has focus it listens to the slide zone and
	/// the close and hint buttons.
	/// </summary>
	public class RoadmapGoalPopUp : PopUpMenu
	{
		private int _phaseIndex;
		private int _milestoneIndex;

		private List<string> _hintStrings;
		
		private InventoryBridge _inventoryBridge;
		private RoadmapGoalPopUpState _currentState;
		private GoalData _selectedGoalData;
		private MilestoneTab _milestoneData;

		#region [ Editor Members ]
		
		// Controls
		private TextBase tf_title;
		
		private Sprite mc_goalHolder;
		
		private SlideZone mc_vfxHitArea;
		private VFXBase mc_character;
		
		private Sprite mc_bossPortraitHolder;
		private Sprite mc_bossPortraitFrame;
		private Sprite mc_bossPortraitCanvas;
		
		private RoadmapGoalCompleteItem mc_completeAllItem;
		
		// Containers
		private Sprite mc_actionHolder;
		
		// Texts
		private TextBase tf_objectiveTitle;
		#endregion // Editor Members

		/// <summary>
		/// The inventory bridge is read once, here, and kept for the pop-up's lifetime.
		/// </summary>
		public RoadmapGoalPopUp()
		{
			_inventoryBridge = InventoryBridge.Instance;
		}

		#region [ MenuBase ]
		
		protected override void Init()
		{
			base.Init();
		}

		protected override void OnPush( object sender, MenuEventArgs e )
		{
			base.OnPush( sender, e );
		}

		protected override void OnPop( object sender, EventArgs e )
		{
			base.OnPop(sender, e);
		}

		protected override void OnFocusIn( object sender, EventArgs e )
		{
			base.OnFocusIn( sender, e );
		}

		protected override void OnFocusOut( object sender, EventArgs e )
		{
			base.OnFocusOut( sender, e );
		}
		
		/// <summary>
		/// Unlike JournalToday, base.RegisterFocusedListeners is not called here, and the slide
		/// zone is made touchable before its move-end handler is attached.
		/// </summary>
		protected override void RegisterFocusedListeners()
		{
			if( mc_vfxHitArea != null )
			{
				mc_vfxHitArea.IsTouchable = true;
				mc_vfxHitArea.MoveEndDelegate += VfxTouchMoveHandler;
			}
			
			// Close
			var closeBtn = mc_actionHolder.GetChildByName( "mc_closeBtn" ) as SimpleButton;
			// The "as" cast gives null when the child is missing or of another type, and the
			// ternary keeps that null away from the button's touch events.
			InteractiveObject control = ( null != closeBtn ) ? closeBtn : null;
			// A missing or wrongly typed close button is skipped, and no handler is attached to
			// it.
			if( null != control )
			{
				control.TouchEnd += CloseTouchEndHandler;
			}
			
			// Hint
			VFXButton hintButton = mc_actionHolder.GetChildByName( "mc_hintBtn" ) as VFXButton;
			control = (null != hintButton) ? hintButton : null;
			if (null != control)
			{
				control.TouchEnd += HintTouchEndHandler;
			}
		}

		/// <summary>
		/// Unregistering leaves the slide zone's IsTouchable at true. The buttons are looked up by
		/// name again rather than kept from registration, so they must still be children of
		/// mc_actionHolder for their handlers to be removed.
		/// </summary>
		protected override void UnregisterFocusedListeners()
		{
			if( mc_vfxHitArea != null )
			{
				mc_vfxHitArea.MoveEndDelegate -= VfxTouchMoveHandler;
			}
			
			// Close
			var closeBtn = mc_actionHolder.GetChildByName( "mc_closeBtn" ) as SimpleButton;
			InteractiveObject control = ( null != closeBtn ) ? closeBtn : null;
			if( null != control )
			{
				control.TouchEnd -= CloseTouchEndHandler;
			}
			
			control = null;

			// Hint
			VFXButton hintButton = mc_actionHolder.GetChildByName( "mc_hintBtn" ) as VFXButton;
			control = (null != hintButton) ? hintButton : null;
			if (null != control)
			{
				control.TouchEnd -= HintTouchEndHandler;
			}
		}

		#endregion // MenuBase
		
		#region [ Event Handler ]

		/// <summary>
		/// The hint button only asks for the display to be redrawn.
		/// </summary>
		private void HintTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			RefreshDisplay();
		}

		private void AniPreviewTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		private void VfxTouchMoveHandler( Vector2 deltaPos )
		{
		}
		
		/// <summary>
		/// Closes the pop-up directly with Close.
		/// </summary>
		private void BackTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			this.Close();
		}

		private void ActionsItemDataHandler( object sender, ListViewItemEventArgs e )
		{
		}

		private void GoalsItemDataHandler( object sender, ListViewItemEventArgs e )
		{
		}
		
		private void OnGoalClaimedHandler( RoadmapGoalItem item ) 
		{
		}

		private void OnStartBtnTouchEnd( RoadmapGoalItem item )
		{
		}

		private void ClaimTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		private void OnCompleteAllClaimedHandler( UserInterfaceRequestResponse response )
		{
		}

		private void CloseTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		private void HintsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		#endregion // Event Handler
		
		#region [ Helpers ]

		private void RefreshData()
		{
		}
		
		private void RefreshDisplay()
		{
		}

		#endregion // Helpers
	}
}
