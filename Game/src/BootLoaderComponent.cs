using Ixtarex.Aspects;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;

namespace Game
{
	public class BootLoaderComponent : Component, IFastAccess
	{
		private string emptyLevel;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// The level loaded after the boot when the game definition names no level after this one.
		/// </summary>
		public string EmptyLevel
		{
			get
			{
				return emptyLevel;
			}
			set
			{
				emptyLevel = value;
			}
		}

		/// <summary>
		/// Waits for the player's profile: the world hears when a profile is loaded.
		/// </summary>
		protected override void OnCreate()
		{
			World.AddHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
		}

		/// <summary>
		/// A profile already loaded (the boot loaded again, the game going back to its first level)
		/// is not heard loading again: the boot goes on at once.
		/// </summary>
		public override void OnStart()
		{
			PlayerProfileComponent profile = PlayerProfileComponent.Instance;
			if (profile != null && profile.AllDataLoaded)
			{
				ProfileLoaded(profile, new ProfileComponent.ProfileEventArgs(profile));
				return;
			}
			Log.Info("BootLoader: waiting for the player's profile");
		}

		/// <summary>
		/// Has the EventHandler signature so it can subscribe to a profile-loaded event.
		/// </summary>
		private void ProfileLoaded(object sender, EventArgs e)
		{
			World.RemoveHandler(ProfileComponent.ProfileLoaded, ProfileLoaded);
			PlayerProfileComponent profile = ((ProfileComponent.ProfileEventArgs)e).Profile as PlayerProfileComponent;
			Log.Info("BootLoader: the player's profile is loaded");
			LoadNextLevel(profile);
		}

		/// <summary>
		/// Receives the profile as an argument instead of looking it up again. The next level is the
		/// one after the boot level (the level the world is loading or has loaded) in the game
		/// definition's levels, else the empty level; it loads at the next frame, the boot level
		/// going with it.
		/// </summary>
		private void LoadNextLevel(PlayerProfileComponent profile)
		{
			LevelsComponent levels = GameApplication.Instance.GameDefinition.FindComponent(component => component is LevelsComponent) as LevelsComponent;
			int boot = levels == null ? -1 : levels.Levels.IndexOf(System.IO.Path.GetFileNameWithoutExtension(World.CurrentLevelArguments?.TemplateFile));
			string next = boot >= 0 && boot + 1 < levels.Levels.Count ? levels.Levels[boot + 1] : emptyLevel;
			if (string.IsNullOrEmpty(next))
			{
				Log.Warning("BootLoader: no level to load after the boot");
				return;
			}
			Log.Info("BootLoader: loading the level " + next + (profile != null ? " for " + profile.FedId : ""));
			World.LoadLevelAsync(next);
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
