using System;
using Game;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Controls.GenericAlert;
using UserInterface.Managers;
using Object = System.Object;
using Room = Ixtarex.OnlinePlatform.Room;

namespace UserInterface.Menus.Setting.Controls
{
    internal class SettingTabLanguage : Sprite
    {
       
        private TextBase tf_languages;
        /// <summary>
        /// This property is write-only, so the selected language can be set from outside but not
        /// read back here.
        /// </summary>
        public LanguageInfo SelectedLanguage { set {} }

        public SettingTabLanguage()
        {
        }
		
		public void Init()
        {
        }
		
		public void RegisterFocusedListeners()
        {
        }
		
		public void UnregisterFocusedListeners()
        {
        }
		
		private void LanguageItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void LanguageItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void ChangeLanguageConfirm(object sender, PopUpAnswer args)
        {
        }
		
		/// <summary>
		/// Because this is async void, callers cannot await the language change or observe its
		/// failures.
		/// </summary>
		private async void ChangeLanguage(LanguageInfo language)
        {
        }
		
		private void LanguageItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
        }
    }
}
