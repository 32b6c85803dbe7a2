/*
 * Defines a hint popup and its push parameter. Pushing with HintParams stores the hint key, and
 * both the push and every focus-in rebuild the display from it. The rebuild uses the key as the
 * title's string id and redraws the background with a height based on the number of hint
 * descriptions. The glow animation runs only while the popup has focus, and the close button or
 * the back key pops the popup stack.
 */
using System;
using System.Linq;
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Menus.Help.Controls;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Controls;
using Game;
using Ixtarex.Engine;

namespace UserInterface.Menus.Help
{
	public class HintParams
	{
		public string HintType;
		
		public HintParams (string hints)
		{
			HintType = hints;
		}
	}
	
	internal class Hints : PopUpMenu, IFastAccess
	{
		private string _hintType;
		private QuestionMarkData ListStrings;
		private Sprite mc_background;
		private BitmapBase mc_glow;
		private TextBase tf_title;
		
		public Hints () : base("HUD","HintMC")
		{
		}
		
		//Inits all the nececary elements
		protected override void	Init ()
		{			
			base.Init ();
			mc_background = mc.GetChildByName<Sprite>("mc_background");			
			Sprite closeButton = mc_background.GetChildByName<Sprite>("btn_close");			
			closeButton.TouchEnd += CloseBtnTouchEndHandler;
			tf_title = mc_background.GetChildByName<TextBase>("hint_TitlteTF");
			mc_glow = mc_background.GetChildByName<BitmapBase>("mc_glow");
			
		} //End Init
		
		protected override void Destroy ()
		{
			base.Destroy ();
		}
		
		protected override void RegisterFocusedListeners()
		{
			mc_glow.Pause(false);
		}
		
		protected override void UnregisterFocusedListeners()
		{
			mc_glow.Pause(true);
		}
		
		protected override void OnPush(object sender, MenuEventArgs e)
		{
			base.OnPush(sender,e);
			var hintParams = e.Param as HintParams;
			// The parameter must be a HintParams; any other type makes the cast null, and reading
			// HintType then throws.
			_hintType = hintParams.HintType;
			RefreshDisplay(_hintType);
		}
		
		protected override void OnPop(object sender, EventArgs e)
		{
			base.OnPop(sender, e);
		}
		
		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender,e);
			RefreshDisplay(_hintType);
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);
		}
		
		private void CloseBtnTouchEndHandler(object sender, TouchEventArgs touchEvent)
		{
			Root.PopUpStack.Pop();
		}
		
		private void HintsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as HintListItem).SetText(e.Data as string);
		}
		
		public override void OnBackKeyPress()
		{
			Root.PopUpStack.Pop();
		}
		
		private void RefreshDisplay(string hintType)
		{
			int rowHeight = 29;

			tf_title.StringID = hintType;
			this.ListStrings = AssetManager.Instance.GetQuestionMarkScriptData(hintType);

			// Clearing first keeps repeated refreshes on focus-in from stacking fills.
			mc_background.Graphics.Clear();
			float height = 0f;
			if(ListStrings != null && ListStrings.DescID.Count > 0)
			{
				// Example: 4 descriptions give 29 * 4 + 55 + 10 + 45 = 226. With no data or an
				// empty list the height stays 0, so the rectangle has no height.
				height = (rowHeight * ListStrings.DescID.Count) + 55 + 10 + 45;
			}
			mc_background.Graphics.BeginFill(49225, 0.8f);			
			mc_background.Graphics.DrawRoundRect(0f, 0f, 654f, (float)height, 15, 15);
		}
	}
}
