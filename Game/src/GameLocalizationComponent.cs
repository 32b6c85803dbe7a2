using System;
using Ixtarex.DeltaDNA;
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
			// Every language change queues an analytics report of the new language. The handler is
			// attached once per creation and never detached.
			LanguageChangedEvent += delegate {
				RunTaskAsync ("RunCoreAnalyticsTask", 3, () => CoreAnalytics.SendLanguageEvent ());
			};			
			LanguageChanged += (from, to) => LanguageChangedEvent?.Invoke (this, EventArgs.Empty);
		}

		/// <summary>
		/// Runs the task on the world's thread once its current work is done; a task that throws is
		/// run again, up to attempts times in all, and its last failure is logged under its name.
		/// </summary>
		void RunTaskAsync (string name, int attempts, Action task)
		{
			World.Context.Post (state => {
				try
				{
					task ();
				}
				catch (Exception ex)
				{
					if (attempts > 1)
						RunTaskAsync (name, attempts - 1, task);
					else
						Log.Error (name + " failed: " + ex.Message);
				}
			}, null);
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
