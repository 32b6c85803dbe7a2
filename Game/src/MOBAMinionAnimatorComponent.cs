using Game.Character;
using Ixtarex.Engine;
using System;
using System.Collections.Generic;

namespace Game
{
	internal class MOBAMinionAnimatorComponent : CharacterAnimatorComponent
	{
		string canTransTrackName;
		/// <summary>
		/// Name of the Morpheme event matched in OnMorphemeDiscreteEvent to allow the switch to
		/// canTransToMove.
		/// </summary>
		public string CanTransTrackName { set { canTransTrackName = value; } }

		bool canTrans;

		string customMorphemeSuccessEventName;
		/// <summary>
		/// Name of the Morpheme event that ends a skill cast (the character's state is reset).
		/// </summary>
		public string CustomMorphemeSuccessEventName { set { customMorphemeSuccessEventName = value; } }

		string runSyncTrackEvent;
		/// <summary>
		/// Name of the Morpheme event of the run sync track.
		/// </summary>
		public string RunSyncTrackEvent { set { runSyncTrackEvent = value; } }

		string stepSyncTrackEvent;
		/// <summary>
		/// Name of the Morpheme event of the step sync track.
		/// </summary>
		public string StepSyncTrackEvent { set { stepSyncTrackEvent = value; } }

		/// <summary>
		/// Set when the run / step sync track event was raised.
		/// </summary>
		bool needToReportSyncTrack1Event;
		bool needToReportSyncTrack2Event;

		/// <summary>
		/// The message Morpheme is taken to be in: the one pending when its last update ended, or
		/// canTransToMove once the character may move again.
		/// </summary>
		MorphemeMessage cachedMessage;

		/// <summary>
		/// The type of the skill whose cast animation was last asked for.
		/// </summary>
		SkillComponent.Type? currentSkillBeingPlayed;

		/// <summary>
		/// The message that starts the cast animation of a skill of each type (a minion has one cast
		/// animation, idleToCastSpell1; passive skills are not cast).
		/// </summary>
		static readonly Dictionary<SkillComponent.Type, MorphemeMessage> identifyCastSkill = new Dictionary<SkillComponent.Type, MorphemeMessage>
		{
			{ SkillComponent.Type.Active, MorphemeMessage.idleToCastSpell1 },
		};

		/// <summary>
		/// The skill cast messages, which start from Idle.
		/// </summary>
		static readonly Dictionary<SkillComponent.Type, MorphemeMessage> SkillMessageForIdle = identifyCastSkill;

		internal override bool AnimationInStableState
		{
			get { return MorphemeMessage.canTransToMove == cachedMessage; } // only can_trans_move morpheme message coresponds with animation in stable state state
		}

		/// <summary>
		/// This holds the message that we want to send to Morpheme /next/ update. This is used, e.g. when we need to know the skill that was cast with the Idle message
		/// </summary>
		MorphemeMessage? messageToSend = null;

		/// <summary>
		/// An enumeration of priorities for the messages we can send to Morpheme. This assists merging messages terminating in the same update
		/// </summary>
		static readonly Dictionary<MorphemeMessage, int> messagePriorities = new Dictionary<MorphemeMessage, int>
		{
			{ MorphemeMessage.Stun, 1 },
			{ MorphemeMessage.Knockback, 2 },
			{ MorphemeMessage.Knockup, 3 },
			{ MorphemeMessage.NextMove, 4 },
			{ MorphemeMessage.idleToCastSpell1, 5 },
			{ MorphemeMessage.Idle, 6 },
			{ MorphemeMessage.MOVE, 7 },
		};

		/// <summary>
		/// Set up listeners to receive events when events that this is interested in take place. This is part of the Character AI system.
		/// </summary>
		protected override void OnCreate()
		{
			base.OnCreate();

			var morpheme = GameObject.GetComponent<MorphemeComponent>();
			if (morpheme != null)
			{
				morpheme.OnDiscreteEvent += OnMorphemeDiscreteEvent;
				morpheme.MorphemeUpdateBeginEvent += OnMorphemeUpdateBegin;
				morpheme.MorphemeUpdateEndEvent += OnMorphemeUpdateEnd;
			}
		}

		protected override void OnDestroy()
		{
			var morpheme = GameObject.GetComponent<MorphemeComponent>();
			if (morpheme != null)
			{
				morpheme.OnDiscreteEvent -= OnMorphemeDiscreteEvent;
				morpheme.MorphemeUpdateBeginEvent -= OnMorphemeUpdateBegin;
				morpheme.MorphemeUpdateEndEvent -= OnMorphemeUpdateEnd;
			}

			base.OnDestroy();
		}

		/// <summary>
		/// The message becomes the one Morpheme is taken to be in (what AnimationInStableState reads).
		/// </summary>
		void SetCurrentMorphemeMessage(MorphemeMessage message)
		{
			cachedMessage = message;
		}

		/// <summary>
		/// True while a hit reaction (Stun, Knockback or Knockup) is the current or the pending message.
		/// </summary>
		bool IsCurrentlyTakingDamage()
		{
			foreach (MorphemeMessage message in new[] { cachedMessage, messageToSend ?? MorphemeMessage.None })
			{
				if (message == MorphemeMessage.Stun || message == MorphemeMessage.Knockback || message == MorphemeMessage.Knockup)
					return true;
			}
			return false;
		}

		/// <summary>
		/// This message is bound to the AI State Machine through the Run node in Morpheme. This definition tells the engine what to do when it receives the message indicated by the name of the function
		/// </summary>
		public void OnRun()
		{
			SendMorphemeMessage(MorphemeMessage.MOVE);
		}

		/// <summary>
		/// This message is bound to the AI State Machine through the Idle node in Morpheme. This definition tells the engine what to do when it receives the message indicated by the name of the function
		/// </summary>
		public void OnIdle()
		{
			SendMorphemeMessage(MorphemeMessage.Idle);
		}

		void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
		{
			// Sync track events are only recorded as flags here.
			if (runSyncTrackEvent == e.EventName)
			{
				needToReportSyncTrack1Event = true;
			}
			if (stepSyncTrackEvent == e.EventName)
			{
				needToReportSyncTrack2Event = true;
			}

			if (canTransTrackName == e.EventName)
			{
				// With a message pending, canTransToMove is set only if that message is not
				// already the cached one, and the pending message is then dropped.
				if (messageToSend.HasValue)
				{
					if (cachedMessage != messageToSend)
						SetCurrentMorphemeMessage(MorphemeMessage.canTransToMove);

                    messageToSend = null;
				}
				else
					SetCurrentMorphemeMessage(MorphemeMessage.canTransToMove);
			}

            if(customMorphemeSuccessEventName == e.EventName)
            {
				// A custom success event ends a skill cast by returning the character to Idle;
				// other states are left alone.
				CharacterComponent character = GameObject.GetComponent<CharacterComponent>();
                if(character?.SkillManager?.CurrentlyApplyingSkill != null)
                {
					character.ResetState();
                }
            }
		}

		void OnMorphemeUpdateBegin(object sender, EventArgs e)
		{
			// Pending messages are cleared at the start of every Morpheme update, so merging only
			// happens among messages sent during one update.
			messageToSend = null;
		}

        void OnMorphemeUpdateEnd(object sender, EventArgs e)
        {
            // The cached message read by AnimationInStableState is whatever was pending when the
            // update ended, or None.
            if (messageToSend.HasValue)
                cachedMessage = messageToSend.Value;
            else
                cachedMessage = MorphemeMessage.None;
		}

		public override void PlayCurrentSkillAnimation(SkillComponent skill)
		{
			var currentSkillComponent = GameObject.GetComponent<CharacterComponent>()?.SkillManager?.CurrentlyApplyingSkill;

			// Only logged; the new cast still goes ahead.
			if (currentSkillComponent != null)
				Ixtarex.Log.Debug(string.Format("The character is still casting another skill [{0}] when a new request to cast [{1}] is received",
						currentSkillComponent.SkillType, skill.SkillType));

			// While taking damage the skill animation is skipped and currentSkillBeingPlayed keeps
			// its old value.
			if (IsCurrentlyTakingDamage())
				return;

			currentSkillBeingPlayed = skill.SkillType;


			//send Morpheme message to change to the skill state
			SendMorphemeMessage(identifyCastSkill[skill.SkillType]);
		}

		/// <summary>
		/// Send a Morpheme message that does NOT interrupt the startup of the current coresponding state
		/// </summary>
        public override void SendMorphemeMessage(MorphemeMessage msgID)
        {
			// some messages have higher priority than others. Figure that out
			MorphemeMessage bestMsg = msgID;

			// We want to merge messages together that terminate in the same update but there are some exceptions to that rule.. Don't merge these messages
			
			if (!(messageToSend != MorphemeMessage.None && messageToSend.HasValue)) // messageToSend is a nullable type
				messageToSend = msgID;
			else if (messagePriorities[msgID] < messagePriorities[messageToSend.Value])
			{
				// A lower priority number wins, so Stun (1) replaces a pending MOVE (7). A winning
				// interrupt, NextMove, Idle, or a non-skill message over a pending Idle is sent to
				// Morpheme at once; any other winner only becomes the pending message. Both
				// messages must be in messagePriorities, or the lookup throws.
				if (bestMsg == MorphemeMessage.Stun ||
					bestMsg == MorphemeMessage.Knockback || bestMsg == MorphemeMessage.Knockup ||
					bestMsg == MorphemeMessage.NextMove  ||
					bestMsg == MorphemeMessage.Idle ||
					(messageToSend == MorphemeMessage.Idle && !SkillMessageForIdle.ContainsValue(bestMsg)))
					Morpheme.SendMessage(GetMessageID(bestMsg));

				messageToSend = bestMsg;
			}
			else
				Ixtarex.Log.Debug(string.Format("Ignoring the message {0} in favour of the message {1}", msgID, messageToSend));
		}
	}
}
