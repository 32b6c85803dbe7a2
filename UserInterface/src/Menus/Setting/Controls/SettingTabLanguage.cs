/*
 * A Sprite-based tab that lists the languages the localization formatter supports and switches the
 * game to the one tapped. Init builds list_languages, and RegisterFocusedListeners and
 * UnregisterFocusedListeners attach and detach the tap handler. The handler maps the tapped index
 * back to its LanguageInfo and hands it to ChangeLanguage.
 */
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
        public LanguageInfo SelectedLanguage { set {} }

        public SettingTabLanguage()
        {
        }
		
		/// <summary>
		/// The language list: one item a language the localization supports, in its order.
		/// </summary>
		public void Init()
        {
            ListBase languages = GetAS3Member<ListBase>("list_languages");
            // ConvertAll makes a new list with one LanguageInfo per language code, in the same
            // order; three supported codes give items at indices 0, 1 and 2.
            languages.DataProvider = GameApplication.Instance.World.LocalizationFormatter.SupportedLanguages.ConvertAll(code => new LanguageInfo(code));
            // Each list slot is a plain Sprite, whatever its index or arguments.
            languages.CreateItemFunction = (index, args) => new Sprite();
            // Called after both DataProvider and CreateItemFunction are set, so the list is built
            // from the new data and factory.
            languages.RefreshList();
        }
		
		public void RegisterFocusedListeners()
        {
            GetAS3Member<ListBase>("list_languages").ItemTouchEnd += LanguageItemSelectHandler;
        }
		
		public void UnregisterFocusedListeners()
        {
            GetAS3Member<ListBase>("list_languages").ItemTouchEnd -= LanguageItemSelectHandler;
        }
		
		private void LanguageItemDataHandler(object sender, ListViewItemEventArgs e)
        {
        }

        private void LanguageItemSelectHandler(object sender, ListViewItemEventArgs e)
        {
            // Assumes the sender is the list filled by Init and that its DataProvider is still
            // that list of LanguageInfo; e.ItemIndex 1 picks the second supported language. A
            // sender or item of another type would make the casts throw InvalidCastException.
            ChangeLanguage((LanguageInfo)((System.Collections.IList)((ListBase)sender).DataProvider)[e.ItemIndex]);
        }

        private void ChangeLanguageConfirm(object sender, PopUpAnswer args)
        {
        }
		
		private async void ChangeLanguage(LanguageInfo language)
        {
            // The user's choice is kept over the default language; the menus hear the change.
            GameApplication.Instance.World.Localization.ForceSetLanguage(language);
        }
		
		private void LanguageItemDeselectHandler(object sender, ListViewItemEventArgs e)
        {
        }
    }
}
