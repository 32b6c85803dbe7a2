using System;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Util;

namespace Game
{
	public class GameLocalizationComponent : LocalizationComponent
	{
		public event EventHandler LanguageChangedEvent;

		protected override void OnCreate ()
		{
			base.OnCreate ();

			ProfileComponent.LocalProfileLoadedEvent += ProfileLoaded;			
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();

			// The profile event is static, so it must be detached here or it keeps calling this
			// destroyed component.
			ProfileComponent.LocalProfileLoadedEvent -= ProfileLoaded;
		}

		private void ProfileLoaded(IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
		{
			// Each profile load switches back to the default language, overriding any earlier
			// choice.
			SetLanguageAsync (GetDefaultLanguage());
		}

		[Debug("TestLanguage")]
		public static async void TestLanguage()
		{
			// Toggles the language: English goes to Russian, and any other language goes back to
			// English.
			switch (GameApplication.Instance.World.Localization.Language.LanguageCode)
			{
			case "en":
				await GameApplication.Instance.World.Localization.SetLanguageAsync("ru");
				break;
			default:
				await GameApplication.Instance.World.Localization.SetLanguageAsync("en");
				break;
			}
		}
	}
}
