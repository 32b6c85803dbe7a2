/*
 * A pop-up built on PopUp whose constructor forwards a title string to the base class, with
 * menu.settings_parental_info used when callers give none. It keeps its text both as a raw string
 * array and as a separate list of strings, next to a title text field and a scroll indicator. It
 * also declares handlers for a close touch, for text scrolling and for list item data.
 */
using System.Collections.Generic;
using Game;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using UserInterface.Menus.Inventory.Controls;

namespace UserInterface.Menus.Setting.Controls
{
    public class ParentalInfoPopUp : PopUp
    {
        private string[] _rawLines;
        private List<string> _lines;
        private TextBase tf_title;
        private SimpleScrollIndicator mc_scrollIndicator;
		public string[] TextLines {set {} }
		
		public ParentalInfoPopUp(string title = "menu.settings_parental_info")
            : base(title)
        {
        }
		
		protected override void RegisterEventListeners()
        {
        }
		
		protected override void UnregisterEventListeners()
        {
    		
        }
		
		public override void Show()
        {
        }
		
		public override void Hide()
        {
        }
		
		private void CloseBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
        }
		
		private void TextScrollHandler(object sender, ScrollEventArgs e)
        {
        }
		
		protected void TextItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
        {
        }
    }
}
