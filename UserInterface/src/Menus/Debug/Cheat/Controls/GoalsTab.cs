/*
 * A ContainerBase tab with two sets of list-view handlers, one for topics and one for tabs, each
 * covering data, selection and deselection. It also has a touch-move handler on the tabs, a quest
 * item data handler and a handler for quest bridge events. It keeps the selected topic index, two
 * QuestItem fields, and quest and player-profile bridges. RefreshData is public, while RefreshTabs
 * and RefreshGoal are private.
 */
using System.Runtime.CompilerServices;
using Game;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Controls;
using UserInterface.Bridges.Quest;
using UserInterface.Bridges.Mission.VO;
using UserInterface.Menus.ActivityJournal.Controls;
using UserInterface.Bridges.Quest.VO;
using UserInterface.Bridges.PlayerProfile;

namespace UserInterface.Menus.Debug.Cheat.Controls
{
	using Ixtarex.Aspects;
	using UserInterface.Components;
	public class GoalsTab : ContainerBase
	{
		#region The constructor
		/// <summary>
		/// GOALS_QUEST_INDEX and GOAL_INDEX further down both equal 3, but they are separate
		/// constants, so changing one leaves the other at 3.
		/// </summary>
		private const int GOALS_QUEST_INDEX = 3;
		
		#endregion

		#region the constructor methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		public GoalsTab()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Destroy()
		{
		}
		#endregion

		#region Init methos for the listener stuffs
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RegisterEventListeners()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnregisterEventListeners()
		{
		}
		#endregion
		
		#region The touch handling methods
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TopicsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TopicsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TopicsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemSelectHandler(object sender, ListViewItemEventArgs e)
		{
		}
			
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsItemDeselectHandler(object sender, ListViewItemEventArgs e)
		{
		}

		

		/// <summary>
		/// Tracks touch movement on the tabs apart from their selection handlers, taking
		/// TouchEventArgs instead of ListViewItemEventArgs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TabsTouchMoveHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QuestItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}
		#endregion
	
		#region the Quest event handles
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void QuestEventHandler(object sender, UserInterface.Bridges.Quest.QuestEventArgs args)
		{
		}
		#endregion
	
		#region the refresh data
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshTabs()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshGoal()
		{
		}
		
		/// <summary>
		/// The only public refresh method here; RefreshTabs and RefreshGoal are private, so outside
		/// callers go through this one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RefreshData()
		{
		}

		#endregion
	
		#region the private varaible
		/// <summary>
		/// A plain int with no bounds enforced here; it starts at 0 by field default.
		/// </summary>
		private int _selectedGoalTopicIndex;
		/// <summary>
		/// With no access modifier, this constant is private to GoalsTab, like the one at the top
		/// of the class.
		/// </summary>
		const int GOAL_INDEX = 3;
		private QuestItem goal_quests_roadmap;
		private QuestItem goal_quests_milestone;
		private QuestBridge _questBridge;
		private PlayerProfileBridge _playerProfileBridge;
		#endregion
    }
}
