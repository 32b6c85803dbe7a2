/*
 * Declares a scriptable gameplay component for arena encounters that holds a write-only link to a
 * player party spawner, a wake-up flag and a list of spawned characters, and exposes
 * script-callable opponent spawning and wake-up along with two events.
 */
using System.ComponentModel;
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Sequences;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	[Component("Gameplay/Encounter/Arena Spawner", false)]
	[Scriptable]
	internal class ArenaSpawnerComponent : Component, IWakeUpTransmitter
	{
		private PlayerPartySpawnerComponent partySpawner;

		public PlayerPartySpawnerComponent PartySpawner { set{partySpawner=value;} }

		/// <summary>
		/// Hidden from templates and the property browser, so only code or scripts set the wake-up
		/// flag.
		/// </summary>
		[TemplateIgnore]
		[Browsable(false)]
		public bool ShouldWakeUp { set{shouldWakeUp=value;}}
		
		bool shouldWakeUp;

		List<GameObject> spawnedCharacters;

		/// <summary>
		/// Notify when all the enemy team are dead
		/// </summary>
		[Scriptable]
		public event EventHandler AllArenaEnemiesDead;

		[Scriptable]
		public void SpawnArenaOpponent()
		{
		}

		[Scriptable]
		public void WakeUp()
        {
		}

		[Scriptable]
		public event EventHandler WakeUpEvent;

		public override void OnStop()
		{
		}

		private void ArenaEnemyDeath(object sender, DamageReceivedEventArgs e)
		{
		}
	}
}
