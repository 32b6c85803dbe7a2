using Ixtarex.Engine;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// A singleton class that describes the components that describes the system of saving the state of meters (such as those on the heads of minions)
	/// </summary>
	internal class PermanentMeterManagerComponent : Component
	{
		/// <summary>
		/// Keyed by spawn info, then by meter name; a later save with the same name replaces the
		/// earlier state.
		/// </summary>
		Dictionary<CharacterSpawnInfo, Dictionary<string, MeterComponent.MeterState>> savedMeters = new Dictionary<CharacterSpawnInfo, Dictionary<string, MeterComponent.MeterState>>();
		public bool CanResistDeath { get; private set; }

		GameplayComponent gameplay;

		protected override void OnCreate()
		{
			gameplay = GameObject.GetComponent<GameplayComponent>();
			// Set once here and not changed by this component.
			CanResistDeath = true;
		}

		public void SaveMeter(CharacterSpawnInfo spawnInfo, MeterComponent.MeterState meterState)
		{
			Dictionary<string, MeterComponent.MeterState> savedStateList;
			if(savedMeters.TryGetValue(spawnInfo, out savedStateList))
			{
				if (meterState != null && meterState.MeterName != null)
					savedStateList[meterState.MeterName] = meterState;
			}
			else if (meterState != null && meterState.MeterName != null)
			{
				// A first save for a spawn creates its map; a null state or null meter name is not
				// stored.
				savedMeters[spawnInfo] = new Dictionary<string, MeterComponent.MeterState> { { meterState.MeterName, meterState } };
			}
		}
	}
}
