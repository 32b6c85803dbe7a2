/*
 * Holds the state of the player guide journal page: the chosen topic and tab, a selected topic
 * index, and fields for the guide holder, arrows and rewards text.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Utilities;
using static Game.PlayerGuideComponent;

namespace UserInterface.Menus.ActivityJournal
{
	/// <summary>
	/// Journal page for the player guide. The selected topic and tab arrive through the write-only
	/// CurrentTopic and CurrentTab setters.
	/// </summary>
	public class JournalGuide : JournalMenu
	{
		// MANDATORY
		[FastAccess]
		private int _selectedTopicIndex;

		// ------------------
		// UIELEMENTS SECTION
		// ------------------

		[FastAccess]
		private BitmapBase mc_rightArrow;

		[FastAccess]
		private Sprite mc_guideHolder;

		[FastAccess]
		private BitmapBase mc_arrowTop;

		[FastAccess]
		private BitmapBase mc_arrowBottom;

		[FastAccess]
		private Sprite mc_rewardsHolder;

		[FastAccess]
		private TextBase tf_rewards;

		/// <summary>
		/// The setters below store the topic and tab as given, with no check and no redraw.
		/// </summary>
		[FastAccess]
		private PlayerGuideTopic currentTopic;

		[FastAccess]
		private PlayerGuideTab currentTab;

		public PlayerGuideTopic CurrentTopic
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				currentTopic = value;
			}
		}

		public PlayerGuideTab CurrentTab
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				currentTab = value;
			}
		}

		/// <summary>
		/// Unlike DailyQuests, the constructor sets no help page, child menus or focus handler.
		/// </summary>
		[Preserve][MethodImpl(MethodImplOptions.NoInlining)]
		public JournalGuide()
		{
		}
	}
}
