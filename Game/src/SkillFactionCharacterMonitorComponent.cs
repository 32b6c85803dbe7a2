using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// Subscribes to every character the assigned faction spawns and runs the character-terminated
	/// path for each kill, passing the character who dealt the killing blow.
	/// </summary>
	[Scriptable]
	[Component("Skills/Skill Faction Character Monitor")]
	class SkillFactionCharacterMonitorComponent : SkillCharacterMonitorComponent,
	        IFastAccess
	{
		FactionComponent faction;

		/// <summary>
		/// Faction to use as a trigger
		/// (set a valid FactionComponent calling the enabler)
		/// </summary>
		[Scriptable]
		[TemplateIgnore(true)]
		public FactionComponent Faction
		{
			set { faction = value; }
		}
		#region implementation of Component

		public override void OnStart()
		{
			// OnStart uses the faction without a null check, so Faction must be set before the
			// component starts. OnStop checks for null.
			faction.OnCharacterAdded += OnCharacterAddedToFaction;
			faction.OnCharacterRemoved += OnCharacterRemovedFromFaction;
		}

		public override void OnStop()
		{
			if(faction != null)
			{
				faction.OnCharacterAdded -= OnCharacterAddedToFaction;
				faction.OnCharacterRemoved -= OnCharacterRemovedFromFaction;
			}
		}

		#endregion

		#region Internal methods

		private void OnCharacterAddedToFaction(object sender, CharacterComponent e)
		{
			// The handler runs on every damage received, and CharacterDeathEvent filters for
			// kills. The removal handler detaches it again.
			e.Health.DamageReceivedEvent += CharacterDeathEvent;
			StartMonitoring(e.GameObject);
		}

		private void OnCharacterRemovedFromFaction(object sender, CharacterComponent e)
		{
			e.Health.DamageReceivedEvent -= CharacterDeathEvent;
			StopMonitoring(e.GameObject);
		}

		/// <summary>
		/// The character who dealt the last killing blow to a character of the faction.
		/// </summary>
		[Scriptable]
		[TemplateIgnore(true)]
		public GameObject LastKiller { get; private set; }

		/// <summary>
		/// Keeps the killer for the path's blocks, then takes the character-terminated path.
		/// </summary>
		private void PerformCharacterTerminatedPath(GameObject killer)
		{
			LastKiller = killer;
			PerformPath(SkillPathActions.OnCharacterTerminated);
		}

		private void CharacterDeathEvent(object sender, DamageReceivedEventArgs e)
		{
			if (e.IsLethalHit)
			{
				PerformCharacterTerminatedPath(e.Inflictor);
			}
		}
		#endregion
	}
}
