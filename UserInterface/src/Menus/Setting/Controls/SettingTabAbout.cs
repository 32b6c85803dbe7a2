/*
 * A Sprite-based tab for the settings menu that holds a legal text field and a SettingBridge
 * reference. Init receives the menu stack and the root manager. RegisterFocusedListeners and
 * UnregisterFocusedListeners come as a pair, and the tab declares a touch handler for legal list
 * items, a step that shows parental information, and a data refresh.
 */
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges;
using UserInterface.Bridges.Setting;
using UserInterface.Bridges.Setting.VO;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;

namespace UserInterface.Menus.Setting.Controls
{
	internal class SettingTabAbout : Sprite
    {
        private TextBase tf_legal;
        private SettingBridge settingBridge;
		
		public SettingTabAbout()
        {
        }
		
		public void Init(MenuStack newMenuStack, RootManager newRootManager)
        {
		}
		
		public void RegisterFocusedListeners()
        {
        }
		
		public void UnregisterFocusedListeners()
        {
		}
		
		private void LegalItemTouchEndHandler(object sender, ListViewItemEventArgs e)
        {
        }
		
		private void ShowParentalInfo()
        {
        }
		
		public void RefreshData()
        {
        }
    }
}
