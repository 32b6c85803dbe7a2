/*
 * Shows the sender name and text of the latest chat message in a small container, and opens the
 * full chat screen when it is tapped. Init stores the chat bridge singleton, and
 * RegisterEventListeners then subscribes to it, so registering before Init would dereference a
 * null bridge. UnregisterEventListeners removes the same two handlers. Each received message
 * overwrites both text fields, so only the newest message stays on screen.
 */
using System.Collections.Generic;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Media;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Bridges.Chat;
using UserInterface.Bridges.Chat.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonButtons;
using UserInterface.Utilities;
using Ixtarex.Engine.Input;
using Ixtarex.Aspects;

using UserInterface.Managers;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Controls.FreemiumBar
{
	public class MinimizedChat : ContainerBase, IVFXPlayable
	{
        public VFXManager VfxManager
        {
            set
            {
            }
        }

        public SimpleButton ChatIconAsset
        {
            set
            {
            }
        }

        public WorldDisplay VFXHolder
        {
            set
            {
            }
        }

		#region Members

		/// <summary>
		/// Cached in Init; it is the event source whose ChatMessageReceived drives OnChatHandler.
		/// </summary>
		private ChatBridge _chatBridge;
		private TweenMax tween_chat;


		protected VFXManager _vfxManager;

		/// <summary>
		/// Receives the sender name of each incoming message.
		/// </summary>
		private TextBase tf_username;
		/// <summary>
		/// Receives the text of each incoming message.
		/// </summary>
		private TextBase tf_chat;
		private Sprite mc_chatFrame;
		private WorldDisplay mc_vfxHolder;
		private List<Ixtarex.Engine.UI.VFX.VFX> list_vfxInstances;

		#endregion

		public MinimizedChat() : base() { }

		#region Init

		protected override void Init()
		{
			_chatBridge = ChatBridge.Instance;
		}

		protected override void Destroy()
		{
		}

		#endregion Init

		#region Listeners

		protected override void RegisterEventListeners()
		{
			// This subscribes to the singleton, so it must be undone in UnregisterEventListeners.
			// Otherwise the bridge keeps calling this handler after the widget is detached.
			_chatBridge.ChatMessageReceived += OnChatHandler;
			TouchEnd += TouchEndHandler;
		}

		protected override void UnregisterEventListeners()
		{
			_chatBridge.ChatMessageReceived -= OnChatHandler;
			TouchEnd -= TouchEndHandler;
		}

		/// <summary>
		/// Shows the last message received: its sender and its text.
		/// </summary>
		private void OnChatHandler(ChatBridge sender, ChatMessageVO message, ChatTab tab)
		{
			// The tab argument is never read, so a message from any tab replaces the text shown.
			tf_username.SetText(message.OriginalSenderName, true);
			tf_chat.SetText(message.OriginalMessage, true);
		}

		#region Touch Listeners

		private void TouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			// A tap on the minimized chat opens the chat.
			Managers.RootManager.Instance.PopUpStack.Push(typeof(Menus.Chat.Chat));
		}

		#endregion Touch Listeners

		#region Debug Listeners

		private void DebugChangedHandler(EventDispatcher sender, Ixtarex.Engine.UI.Flash.Events.Event e)
		{
		}

		#endregion Debug Listeners

		#endregion Listeners

		public void SetPosition(bool anchorToViewport = false, float padding = 110)
		{
		}

		#region VFX

		public void PlayVFX(
			string filename,
			float posX = 0,
			float posY = 0,
			float scale = 100,
			float rotationX = 0,
			float rotationY = 0,
			VFXManager vfxManager = null)
		{
		}

		public void ReleaseVFX()
		{
		}

		#endregion VFX

		private void DebugRefreshChatMessage()
		{
		}

		#region Method tweens

		private void ChatTweenCompleteHandler(ITween tween, object param)
		{
		}

		#endregion Method tweens

	}
}
