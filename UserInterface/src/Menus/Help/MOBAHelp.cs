/*
 * Shows the MOBA help popup, whose close button and back key both pop the popup stack. The
 * constructor calls Init itself, and Init wires the close handler.
 */
using Game;
using Ixtarex.Aspects;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI;
using Game.Data;
using Ixtarex.Engine;

namespace UserInterface.Menus.Help
{
	public class MOBAHelp : PopUpMenu, IFastAccess
	{
		private HelpPage _currentHelp;
		private TextBase tf_title;
		private BitmapBase mc_instructions;
		private Sprite mc_background;
			
		public HelpPage CurrentHelp
		{ 
			get
			{ 
				return _currentHelp;
			} 
			// A non-null page destroys mc_instructions; the page itself is only stored and is not
			// added to the display.
			private set
			{                      
				_currentHelp = value;
				if (value != null)
				{
					mc_instructions.Destroy();
				}
			}
		}		
		
		public MOBAHelp() : base("HUD","HUDMobaHelpMc")
		{
			Init();
		}
		
		protected override void Init()
		{
			base.Init();
			RegisterBaseListeners ();

			var closeButton = mc.GetChildByName<Sprite>("btn_close");			
			closeButton.TouchEnd += CloseBtnTouchEndHandler;
		}

		protected override void RegisterBaseListeners()
		{
		}

		protected override void UnregisterBaseListeners()
		{
		}
	
		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.PopUpStack.Pop();
		}
		
		public override void OnBackKeyPress()
		{
			Root.PopUpStack.Pop();
		}
	}
}
