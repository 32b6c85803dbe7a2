using Ixtarex.Util;
using Game.Util;

namespace Game
{
	//Use to calculate score in COOP
	internal class COOPScoreCalculatorComponent: Ixtarex.Engine.Component
	{
		private MultiplayerComponent multiplayer;
		private ApplicationRole applicationRole;

		/// <summary>
		/// Subscribes only on the server. OnDestroy checks the same role so the unsubscribe matches
		/// the subscribe.
		/// </summary>
		protected override void OnCreate()
		{
			multiplayer = World.Root.GetComponent<MultiplayerComponent>(true);
			if(multiplayer != null)
			{
				if(new Game.Util.ApplicationRole(World).IsMultiplayerServer)
				{
					World.Root.AddHandler(CharacterComponent.CharacterDeathEvent, OnCharacterDead);
				}
			}
		}

		protected override void OnDestroy()
		{
			if(multiplayer != null)
			{
				if(new Game.Util.ApplicationRole(World).IsMultiplayerServer)
				{
					World.Root.RemoveHandler(CharacterComponent.CharacterDeathEvent, OnCharacterDead);
				}
			}
		}

		/// <summary>
		/// Runs once for each character death raised at the level's root, and only on the server:
		/// the dead character's match player counts a death, its killer's player a kill.
		/// </summary>
		private void OnCharacterDead(IRoutedEventNode sender, CharacterDeathEventArgs e)
		{
			PlayerComponent dead = e.Character?.Controller;
			if(dead != null)
				dead.Deaths++;
			PlayerComponent killer = e.Killer?.GetComponent<CharacterComponent>()?.Controller;
			if(killer != null && killer != dead)
				killer.Kills++;
		}

		private void OnCharacterRevive(IRoutedEventNode sender, AnyRevivedCharacterEventArgs e)
		{
		}
	}
}
