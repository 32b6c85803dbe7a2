/*
 * Drives a scripted run of morpheme animation messages across a group of registered characters.
 * Each participant registers itself here, which hooks its fight-over, discrete morpheme event,
 * skill-start and recovery-end events into this controller. StartChoregraphy resets the step
 * counters and sends each participant its message for the current step. After that, each discrete
 * event a participant raises is matched against the message list and answered with the message
 * that follows the match. A count of skills in progress advances the step counters when it falls
 * to zero, and the run stops when every participant's fight is over or the message list is used
 * up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
	[Scriptable]
	internal class GuildWarGuardianChoregraphyControllerComponent : Component, IFastAccess
	{
		public MorphemeID MorphemeIDToSet
		{
			set
			{
				this.morphemeID = value;
			}
		}

		public List<MorphemeMessage> Messages
		{
			set
			{
				this.morphemeMessages = value;
			}
		}

		public int NumberOfSteps
		{
			set
			{
				this.numberOfSteps = value;
			}
		}

		public GameObject LookAtTarget
		{
			set
			{
				this.lookAtTarget = value;
			}
		}

		public Time LookAtRotationDuration
		{
			set
			{
			}
		}

		public Time ReturnRotationDuration
		{
			set
			{
			}
		}

		public override void OnStart()
		{
			base.OnStart();
		}

		public override void OnUpdate()
		{
		}

		public override void OnStop()
		{
			base.OnStop();
		}

		public void RegisterParticipant(GuildWarGuardianChoregraphyParticipantComponent participant)
		{
			participant.Character.FightOverEvent += this.FightOverEvent;
			participant.Character.MorphemeDiscreteEvent += this.OnParticipantDiscreteMorphemeEvent;
			this.participants.Add(participant.Character);
			// Counting a skill that is already running keeps this counter in balance with the
			// recovery-end event that will later decrement it.
			if (participant.Character.SkillManager.SkillsInProgress)
			{
				this.numberOfSkillsPlaying++;
			}
			participant.Character.SkillManager.OnSkillStarted += this.AnySkillStarted;
			((CharacterAnimatorComponent)participant.Character.Animator).RecoveryAnimationEnded += this.SkillRecoveryAnimationEnded;
		}

		/// <summary>
		/// Drops the handlers RegisterParticipant added, but leaves the skill counter as it is.
		/// </summary>
		public void UnregisterParticipant(GuildWarGuardianChoregraphyParticipantComponent participant)
		{
			participant.Character.FightOverEvent -= this.FightOverEvent;
			participant.Character.MorphemeDiscreteEvent -= this.OnParticipantDiscreteMorphemeEvent;
			this.participants.Remove(participant.Character);
			participant.Character.SkillManager.OnSkillStarted -= this.AnySkillStarted;
			((CharacterAnimatorComponent)participant.Character.Animator).RecoveryAnimationEnded -= this.SkillRecoveryAnimationEnded;
		}

		[Verb]
		[Scriptable]
		public void StartChoregraphy()
		{
			this.rotations.Clear();
			foreach (CharacterComponent characterComponent in this.participants)
			{
				this.rotations.Add(new GuildWarGuardianChoregraphyControllerComponent.RotationData
				{
					ToRotate = characterComponent.GameObject
				});
			}
			this.numberOfStepsPlayed = 0;
			this.currentStep = 0;
			// The flag has to be set before events arrive, because the discrete event handler
			// ignores every event while it is false.
			this.choregraphyPlaying = true;
			this.PlayCurrentStep();
		}

		private void PlayCurrentStep()
		{
			// Messages are read as consecutive blocks of participants.Count entries, one block per
			// step, in registration order: with 3 participants at step 2, participant 1 gets
			// message 7. The list must hold that many entries, or the indexer throws.
			int stepOffset = this.currentStep * this.participants.Count;
			for (int i = 0; i < this.participants.Count; i++)
			{
				((CharacterAnimatorComponent)this.participants[i].Animator).SendMorphemeMessage(this.morphemeMessages[i + stepOffset]);
			}
		}

		private void FightOverEvent(object sender, FightOverEventArgs e)
		{
			if (sender != null)
			{
				((CharacterComponent)sender).FightOverEvent -= this.FightOverEvent;
				// Removing a participant shifts the index of every later participant, and so the
				// offsets the message lookups use.
				this.participants.Remove((CharacterComponent)sender);
			}
			if (this.participants.Count == 0)
			{
				this.choregraphyPlaying = false;
			}
		}

		private void OnParticipantDiscreteMorphemeEvent(object sender, MorphemeEventArgs e)
		{
			if (sender == null || !this.choregraphyPlaying)
			{
				return;
			}
			CharacterComponent character = sender as CharacterComponent;
			if (character == null)
			{
				return;
			}
			// Stops once the next block would run past the list: with 2 participants, 5 messages
			// and 2 steps played, (2+1)*2=6 > 5, so the run ends.
			if ((this.numberOfStepsPlayed + 1) * this.participants.Count > this.morphemeMessages.Count)
			{
				this.choregraphyPlaying = false;
				return;
			}
			int stepOffset = this.numberOfStepsPlayed * this.participants.Count;
			int participantIndex = this.participants.IndexOf(character);
			int i = stepOffset + participantIndex;
			// Starting at this participant's slot in the current block, compares every third
			// entry's name with the event name and sends the entry right after the first match:
			// with 2 participants and no steps played, participant 1 checks entries 1, 4 and so
			// on.
			while (i < this.morphemeMessages.Count)
			{
				if (e.EventName == this.morphemeMessages[i].ToString())
				{
					((CharacterAnimatorComponent)character.Animator).SendMorphemeMessage(this.morphemeMessages[i + 1]);
					// Ends the run when the match sits two or fewer places before the last entry:
					// with 6 messages, a match at 3 ends it (5 >= 5), but a match at 1 does not.
					if (i + 2 >= this.morphemeMessages.Count - 1)
					{
						this.choregraphyPlaying = false;
					}
					break;
				}
				else
				{
					i += 3;
				}
			}
		}

		private void AnySkillStarted(object sender, SkillComponent e)
		{
			this.numberOfSkillsPlaying++;
		}

		private void SkillRecoveryAnimationEnded(object sender, RecoveryAnimationType e)
		{
			this.numberOfSkillsPlaying--;
			// Using <= 0 still advances the step when recoveries outnumber counted starts.
			if (this.numberOfSkillsPlaying <= 0)
			{
				this.numberOfStepsPlayed++;
				this.currentStep++;
			}
		}

		public GuildWarGuardianChoregraphyControllerComponent()
		{
		}

		private MorphemeID morphemeID;
		private List<MorphemeMessage> morphemeMessages;
		private int numberOfSteps;
		private GameObject lookAtTarget;
		private List<CharacterComponent> participants = new List<CharacterComponent>();
		private int currentStep;
		private int numberOfStepsPlayed;
		private bool choregraphyPlaying;
		private int numberOfSkillsPlaying;
		private List<GuildWarGuardianChoregraphyControllerComponent.RotationData> rotations = new List<GuildWarGuardianChoregraphyControllerComponent.RotationData>();

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		private class RotationData
		{
			public RotationData()
			{
			}

			public GameObject ToRotate;
		}
	}
}
