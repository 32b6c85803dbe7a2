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

		public string EmptyLevel
		{
			set
			{
			}
		}

		protected override void OnCreate()
		{
		}

		public override void OnStart()
		{
		}

		/// <summary>
		/// Has the EventHandler signature so it can subscribe to a profile-loaded event.
		/// </summary>
		private void ProfileLoaded(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Receives the profile as an argument instead of looking it up again.
		/// </summary>
		private void LoadNextLevel(PlayerProfileComponent profile)
		{
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
