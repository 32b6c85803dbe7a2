/*
 * Acts as an application-wide hub for UI notifications. Each event keeps its subscribers in a
 * private delegate field through explicit add and remove accessors, and a matching Dispatch method
 * invokes that field with this dispatcher as sender. The throbber and alert pairs follow this
 * path. The throbber methods build a fresh Event named after the event on each call, while the
 * alert methods pass the caller's PopUpArgs through unchanged. Chest progress uses a field-like
 * event raised by SendChestEvent with the caller's own sender. ShowMasterItemTooltip reuses the
 * alert-show path, so item hints reach the same listeners as alerts.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Events;
using UserInterface.Controls.GenericAlert;

namespace UserInterface.Managers
{
	public class GlobalEventDispatcher : EventDispatcher
	{
		#region Custom Event Delegates

		/// <summary>
		/// Signature shared by events that carry only a generic Event; the sender is typed as
		/// EventDispatcher rather than object.
		/// </summary>
		public delegate void GenericEventHandler(EventDispatcher sender, Event e);

		/// <summary>
		/// Alert events carry PopUpArgs, so listeners receive the popup's content, such as a
		/// message string id, instead of a generic Event.
		/// </summary>
		public delegate void GenericAlertEventHandler(EventDispatcher sender, PopUpArgs args);

		#endregion

		#region Custom Events

		#region Global Debug Switch Panel

		private GenericEventHandler _debugChanged;

		public event GenericEventHandler DebugChanged
		{
			add
			{
				
			}
			remove
			{
				
			}
		}

		#endregion

		#region Inbox AND CRM AND Social

		private GenericEventHandler _onCrmRefreshed;

		public event GenericEventHandler OnCrmRefreshed
		{
			add
			{
				
			}
			remove
			{
				
			}
		}

		private GenericEventHandler _onInboxRefreshed;

		public event GenericEventHandler OnInboxRefreshed
		{
			add
			{
				
			}
			remove
			{
				
			}
		}

		private GenericEventHandler _onSocialRefreshed;

		public event GenericEventHandler OnSocialRefreshed
		{
			add
			{
				
			}
			remove
			{
				
			}
		}

		#endregion

		#region UIThrobber

		private GenericEventHandler _onThrobberShow;

		public event GenericEventHandler OnThrobberShow
		{
			add
			{
				_onThrobberShow += value;
			}
			remove
			{
				_onThrobberShow -= value;
			}
		}

		private GenericEventHandler _onThrobberHide;

		public event GenericEventHandler OnThrobberHide
		{
			add
			{
				_onThrobberHide += value;
			}
			remove
			{
				_onThrobberHide -= value;
			}
		}

		#endregion

		#region Generic Alert

		/// <summary>
		/// Backing field for OnGenericAlertShow; it is null while nobody is subscribed, which the
		/// dispatch method checks before invoking it.
		/// </summary>
		private GenericAlertEventHandler _onGenericAlertShow;

		public event GenericAlertEventHandler OnGenericAlertShow
		{
			add
			{
				_onGenericAlertShow += value;
			}
			remove
			{
				_onGenericAlertShow -= value;
			}
		}

		private GenericAlertEventHandler _onGenericAlertHide;

		public event GenericAlertEventHandler OnGenericAlertHide
		{
			add
			{
				_onGenericAlertHide += value;
			}
			remove
			{
				_onGenericAlertHide -= value;
			}
		}

		#endregion

		#endregion
		#region Constructor

		// ==============================
		// CONSTRUCTOR
		// ==============================

		public GlobalEventDispatcher() : base()
		{ 
		}

		#endregion

		#region Global Debug Switch Panel

		public void DispatchDebugChanged()
		{
			
		}

		#endregion

		#region Inbox AND CRM And Social
		
		public void DispatchOnCrmRefreshed()
		{
			
		}
		
		public void DispatchOnInboxRefreshed()
		{
			
		}
		
		public void DispatchOnSocialRefreshed()
		{
			
		}
		#endregion

		#region Generic Alert

		public void DispatchOnGenericAlertShow(PopUpArgs args)
		{
			// The null check skips the call when there are no subscribers, since invoking a null
			// delegate throws.
			if (_onGenericAlertShow != null)
				_onGenericAlertShow(this, args);
		}


		public void DispatchOnGenericAlertHide(PopUpArgs args)
		{
			if (_onGenericAlertHide != null)
				_onGenericAlertHide(this, args);
		}

		#endregion

		#region MOBA progression

		/// <summary>
		/// A MOBA progression chest opened, or its progress changed or completed.
		/// </summary>
		public event System.EventHandler<UserInterface.Menus.MOBA.Controls.ChestEvent> OnChestEvent;

		/// <summary>
		/// Unlike the Dispatch methods, the sender comes from the caller and is passed on
		/// unchanged, so listeners see whichever object the caller names rather than this
		/// dispatcher.
		/// </summary>
		public void SendChestEvent(object sender, UserInterface.Menus.MOBA.Controls.ChestEvent chestEvent)
		{
			if (OnChestEvent != null)
				OnChestEvent(sender, chestEvent);
		}

		/// <summary>
		/// Shows the hint text of an item, as an alert over the menus.
		/// </summary>
		public void ShowMasterItemTooltip(string text)
		{
			// The hint text goes into MessageStrID, so OnGenericAlertShow listeners handle it like
			// any alert message; a new PopUpArgs is built for each call.
			DispatchOnGenericAlertShow(new PopUpArgs { MessageStrID = text });
		}

		#endregion

		#region UIThrobber

		public void DispatchOnThrobberShow()
		{
			// A new Event named after the event is built on each dispatch, and nothing is
			// allocated when there are no listeners.
			if (_onThrobberShow != null)
				_onThrobberShow(this, new Event("OnThrobberShow"));
		}
		
		public void DispatchOnThrobberHide()
		{
			if (_onThrobberHide != null)
				_onThrobberHide(this, new Event("OnThrobberHide"));
		}
		#endregion
	}
}
