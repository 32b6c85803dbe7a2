/*
 * A customer care menu with an FAQ section and a support ticket section. Its display state is
 * spread over six view sprites: FAQ categories, FAQ content, ticket categories, ticket submission,
 * ticket history and ticket details. These share their names with the six CustomerCareTab values.
 * The menu keeps the current tab, the selected ticket, the ticket and FAQ lists, and a cached
 * ticket description. It has handlers for list items, text focus and device keyboard events, and
 * ticket creation and closing each have a callback that takes a CustomerCareResponse. SaveWasDone
 * raises a flag so that leaving no longer asks to save the settings.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

using Game;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Util;
using UserInterface;
using UserInterface.Bridges.Setting;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Menus.Setting
{
	public class CustomerCare : MenuBase, IFastAccess
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CustomerCare()
		{
		}

		/// <summary>
		/// The settings were saved from another screen: leaving asks no more to save them.
		/// </summary>
		public bool IgnoreSettingSaveConfirmation { get; set; }

		/// <summary>
		/// Only ever sets the flag to true; clearing it takes a direct assignment to the public
		/// property.
		/// </summary>
		public void SaveWasDone()
		{
			IgnoreSettingSaveConfirmation = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void Init()
		{
			base.Init();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void RegisterFocusedListeners()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void UnregisterFocusedListeners()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnFocusIn(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPush(object sender, MenuEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnPop(object sender, EventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void BackTouchEndHandler(object sender, TouchEventArgs touchEvent)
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FaqCategoryItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FaqCategoryItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void FaqQuestionItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TicketCategoryItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TicketCategoryItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SubmitTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TicketTitleFocusInHandler(object sender, FocusEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TicketTitleFocusOutHandler(object sender, FocusEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TicketDescriptionFocusInHandler(object sender, FocusEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TicketDescriptionFocusOutHandler(object sender, FocusEventArgs e)
		{
		}

		/// <summary>
		/// Keyboard events come in a will-show and will-hide pair; the two handlers take the same
		/// KeyboardEventArgs type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DeviceKeyboardWillShow(object sender, KeyboardEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void DeviceKeyboardWillHide(object sender, KeyboardEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TicketHistoryItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TicketHistoryItemTapHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void TicketDetailsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetReadStatus(string ticketMask)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void ReplyTicketTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseTicketTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseTicketConfirmationHandler(object sender, PopUpAnswer args)
		{
		}

		/// <summary>
		/// async void: callers cannot await it or observe its completion, and an exception thrown
		/// after its first await does not reach the caller. It is raised on the captured context
		/// instead.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public async void RefreshData()
		{
		}

		/// <summary>
		/// Takes a plain int; an int outside FAQCategory's 0 to 5 range still passes the type
		/// check.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void LoadFAQ(int type)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshDisplay()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshTicketDisplay(int ticketID)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RefreshTicketSubmit(int categoryIndex)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateTicket(string category, string title, string description)
		{
		}

		/// <summary>
		/// Runs when the ticket-creation response arrives; there is a matching pair for closing a
		/// ticket.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateTicketCallback(CustomerCareResponse response)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseTicket(string ticketID)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CloseTicketCallback(CustomerCareResponse response)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SetReadStatusForCCAgent()
		{
		}

		/// <summary>
		/// Write-only; there is no getter, so the current tab cannot be read back through this
		/// property.
		/// </summary>
		public CustomerCare.CustomerCareTab CurrentTab
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public CustomerCareIssueVO SelectedTicketVO
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public List<CustomerCareIssueVO> ListCustomerCareIssue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public List<CustomerCareFAQVO> FAQList
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public string TicketDescriptionCache
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// The property shares its name with its type; C# decides from context whether
		/// SettingBridge means the type or this property. It is a get-only auto-property, so only a
		/// constructor or initializer of this class can assign it.
		/// </summary>
		public SettingBridge SettingBridge
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Same name-equals-type pattern as SettingBridge, and likewise assignable only from a
		/// constructor or initializer.
		/// </summary>
		public CustomerCareComponent CustomerCareComponent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get;
		}

		/// <summary>
		/// Explicit interface implementation, callable only through an IFastAccess reference.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		/// <summary>
		/// Private, and numbered by position: Event is 0 and MeAndOther is 5.
		/// </summary>
		private enum FAQCategory
		{
			Event,
			Profile,
			Setting,
			General,
			ConnectFeedback,
			MeAndOther
		}

		/// <summary>
		/// Public, so callers can pass a value to CurrentTab. Values run from FaqCategory = 0 to
		/// TicketDetails = 5.
		/// </summary>
		public enum CustomerCareTab
		{
			FaqCategory,
			FaqContent,
			TicketCategory,
			TicketSubmit,
			TicketHistory,
			TicketDetails
		}

		/// <summary>
		/// Shares two names with CustomerCareTab but not their numbers. TicketSubmit is 1 here and
		/// 3 there, and TicketHistory is 2 here and 4 there, so casting between the two enums by
		/// number gives a different name.
		/// </summary>
		public enum CustomerCareTabButton
		{
			Faq,
			TicketSubmit,
			TicketHistory
		}

		/// <summary>
		/// A const, so its value is fixed and substituted at each use.
		/// </summary>
		private const string REPLY_POPUP_NAME = "mc_replyPopUp";

		/// <summary>
		/// Defaults to FaqCategory (0) until something assigns it.
		/// </summary>
		private CustomerCare.CustomerCareTab _currentTab;

		/// <summary>
		/// Null until a ticket is selected; code that reads it must allow for null.
		/// </summary>
		private CustomerCareIssueVO _selectedTicketVO;

		/// <summary>
		/// Both lists stay null until assigned, which is different from being empty.
		/// </summary>
		private List<CustomerCareIssueVO> _listCustomerCareIssue;

		private List<CustomerCareFAQVO> _faqList;

		/// <summary>
		/// Null until assigned, so reading it before any description is cached yields null, not an
		/// empty string.
		/// </summary>
		private string _ticketDescriptionCache;

		private CustomerCareParam _param;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_mainHolder;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_faqCategories;

		private TextBase tf_faqCategories;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_faqContent;

		private TextBase tf_faqContentTitle;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_ticketCategories;

		private TextBase tf_ticketCategories;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_ticketSubmit;

		/// <summary>
		/// The title and the description each have a label, a filler and an input text field. Each
		/// input also has its own pair of focus-in and focus-out handlers.
		/// </summary>
		private TextBase tf_ticketTitle;

		private TextBase tf_ticketTitleLabel;

		private TextBase tf_ticketTitleFiller;

		private TextBase tf_ticketTitleInput;

		private TextBase tf_ticketDescriptionLabel;

		private TextBase tf_ticketDescriptionFiller;

		private TextBase tf_ticketDescriptionInput;

		private TextBase tf_ticketSubtitle;

		private TextBase tf_ticketSubmitDescription;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_ticketHistory;

		private TextBase tf_ticketHistoryEmpty;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_ticketDetails;

		private BitmapBase mc_ticketDetailIcon;

		private TextBase tf_ticketDetailTitle;

		/// <summary>
		/// Static, one map shared by every CustomerCare instance; null until assigned.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
