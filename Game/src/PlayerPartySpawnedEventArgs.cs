/*
 * Event data holding the list of game objects spawned for the player's party; the list reference
 * is kept as passed and can be replaced.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	public partial class PlayerPartySpawnedEventArgs : EventArgs
	{
		public PlayerPartySpawnedEventArgs(List<GameObject> spawnedCharacters)
		{
			SpawnedCharacters = spawnedCharacters;
		}

		public List<GameObject> SpawnedCharacters
		{
			get;
			set;
		}
	}
}
