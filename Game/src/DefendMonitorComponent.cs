using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using Ixtarex.Engine.UI.Diagnostics;

namespace Game
{
	/// <summary>
	/// Responsible for monitoring Encounter AmountOfHeroesFromDefend character sources, and forwarding the remaining
	/// hero count.
	/// </summary>
	[Ixtarex.Engine.Component("Gameplay/DefendMonitor", false)]
	internal class DefendMonitorComponent : Ixtarex.Engine.Component, IDefendMonitor
	{
		// These 2 are the 2 values that differ between some level default type and the custom one.
		int defaultNumberOfCharactersToMonitor;
		string characterToDefendHeroID;

		public List<EncounterComponent> EncountersToDefend { set {} }

		[TemplateIgnore]
		public int NumberOfCharactersToMonitor {
			get; private set;
		}

		int numberOfCharactersAlive;

		public override void OnPostStart()
        {
        }

		public override void OnStop()
		{
		}

		public event EventHandler<DefendMonitorChangedEventArgs> DefendMonitorChangedEvent;

		public void OnDefendMonitorChanged()
		{
		}

		/// <summary>
		/// Every pawn death raises the change notification, whichever pawn died.
		/// </summary>
		void OnPawnDeath(object sender, PawnEventArgs e)
		{
			OnDefendMonitorChanged();
		}
	}

	/// <summary>
	/// Holds one snapshot of the defend state for listeners. The fields are readonly, so one
	/// handler cannot change what the next handler sees.
	/// </summary>
	public class DefendMonitorChangedEventArgs : EventArgs
	{
		/// <summary>
		/// The Hero ID of the Hero we have to defend. Could be null for the default setting.
		/// </summary>
		public readonly string CharacterToDefendHeroID;
		public readonly int NumberOfCharactersStillAlive;
		public readonly int TotalNumberOfCharacters;
		/// <summary>
		/// The constructor is internal, so only code in this assembly can create these arguments.
		/// </summary>
		internal DefendMonitorChangedEventArgs(string characterToDefendHeroID, int numberOfCharactersStillAlive, int totalNumberOfCharacters) 
		{
			CharacterToDefendHeroID = characterToDefendHeroID;
			NumberOfCharactersStillAlive = numberOfCharactersStillAlive;
			TotalNumberOfCharacters = totalNumberOfCharacters;
		}
	}
}
