using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Game.RigAnimations;
using System.Linq;

namespace Game
{
	[ComponentAttribute("Character/Character Animator")]
	[Scriptable]
	public class CharacterAnimatorComponent : GameMorphemeAnimatorComponent<MorphemeID, MorphemeMessage>, ISkillAnimator
	{
		static Dictionary<MorphemeMessage, ValidAnimationStateAttribute> MorphemeMessageAttributes = null;
		
		/// <summary>
		/// Builds a lookup from every MorphemeMessage value to its ValidAnimationStateAttribute.
		/// Enum members without the attribute are stored with a null entry. Two members sharing one
		/// value would make Add throw.
		/// </summary>
		static CharacterAnimatorComponent()
		{
			MorphemeMessageAttributes = new Dictionary<MorphemeMessage, ValidAnimationStateAttribute>();
			
			var type = typeof(MorphemeMessage);

			// Get all the values from the enum
			var values = Enum.GetValues(type);
			foreach (var o in values)
			{
				var name = Enum.GetName(type, o);

				ValidAnimationStateAttribute attr = null;

				attr = type.GetField(name).GetCustomAttributes(false).OfType<ValidAnimationStateAttribute>().FirstOrDefault();

				MorphemeMessageAttributes.Add((MorphemeMessage)o, attr);
			}
		}

		static bool useDynamicJoints;

		static bool UseDynamicJoints
		{
			set
			{
				useDynamicJoints = value;
			}
		}
		
		bool characterStateChanged = false;
		bool morphemeUpdateBegan = false;
		MorphemeCharacterState characterStateindex;

		public MorphemeCharacterState CharacterStateIndex
		{
			set
			{
				characterStateindex = value;
				characterStateChanged = true;
			}
		}

		[MorphemeAnimationClip]
		[Choice("AnimIndex_Values")]
		public override int AnimIndex
		{
			set
			{
				base.AnimIndex = value;
			}
		}

		bool impulseApplied = false;
		bool characterDead = false;

		MorphemeMessage scaleMMsg;
		bool morphemeEnabled;
		bool supportsScaling;
		bool useAttack3AnimationState;
		bool useFigurineSpawnAnimation;
		Time figurineSpawnPoseDuration;
		GameObject lookAtHeightOverrideBone;

		protected static Dictionary<int, string> animIndexTable;
		public override Dictionary<int, string> AnimIndexToTagTable
		{
			get { return animIndexTable; }
		}

		[TemplateIgnore(true)]
		[System.ComponentModel.Browsable(false)]
		public override Dictionary<string, int> AnimIndex_Values
		{
			get
			{
				// Inverts the index-to-tag table. Two indices with the same tag would make Add
				// throw.
				var table = new Dictionary<string, int>();
				foreach (var pair in animIndexTable)
				{
					table.Add(pair.Value, pair.Key);
				}
				return table;
			}
		}

		public MorphemeMessage ScaleID
		{
			set
			{
				scaleMMsg = value;
			}
		}

		public bool UseMorpheme
		{
			set
			{
				morphemeEnabled = value;
			}
		}

		public bool SupportsScaling
		{
			set
			{
				supportsScaling = value;
			}
		}

		public bool UseAttack3AnimationState
		{
			set
			{
				useAttack3AnimationState = value;
			}
		}

		public bool UseFigurineSpawnAnimation
		{
			set
			{
				useFigurineSpawnAnimation = value;
			}
		}

		public Time FigurineSpawnPoseDuration
		{
			set
			{
				figurineSpawnPoseDuration = value;
			}
		}

		Time spawnStartTime;
		/// <summary>
		/// Holding the figurine spawn pose: the figurine spawn animation is used and less than
		/// FigurineSpawnPoseDuration of world time has passed since the animator started.
		/// </summary>
		public bool isSpawning
		{
			get { return useFigurineSpawnAnimation && World != null && World.TotalTime - spawnStartTime < figurineSpawnPoseDuration; }
		}

		public GameObject LookAtHeightOverrideBone
		{
			set
			{
				lookAtHeightOverrideBone = value;
			}
		}

		internal override bool IsGameplay
		{
			get { var gameplay = World.Root.GetComponent<GameplayComponent>(true); return gameplay != null && gameplay.IsActionPhase; }
		}

		internal override ISkillAnimator SkillAnimator
		{
			get
			{
				return this;
			}
		}

		internal virtual bool AnimationInStableState
		{
			get
			{
				// The animation is unstable only while initialized, in the Skill state, and the
				// current skill has started but is not stable or cancelled.
				return (Started && (CurrentSkill == null || CurrentSkillNotStarted || CurrentSkillStable || CurrentSkillCancelled)) || !Started;
			}
		}

		internal bool BoneTransformsInStableState
		{
			get
			{
				// Characters without a GameKinematicsComponent always count as stable.
				return GameObject.GetComponent<GameKinematicsComponent>() == null || AnimationInStableState;
			}
		}

		bool _morphemeCanBeCulled;
		[TemplateIgnore(true), System.ComponentModel.Browsable(false)]
		public bool MorphemeCanBeCulled
		{
			get { return _morphemeCanBeCulled; }
			protected set
			{
				// The event fires only on an actual change, not on every assignment.
				if (_morphemeCanBeCulled != value)
				{
					_morphemeCanBeCulled = value;
					if (MorphemeCanBeCulledChanged != null)
						MorphemeCanBeCulledChanged(this, new EventArgs());
				}
			}
		}
		public event EventHandler MorphemeCanBeCulledChanged;

		public event EventHandler BoneTransformsStateStable;
		public event EventHandler AnimationStatusChanged;

		/// <summary>
		/// The role a menu room shows the character in; the spawner sets it.
		/// </summary>
		public CharacterRole Role { get; set; }

		public CharacterRole CharacterRole
		{
			get { return Role; }
		}

		/// <summary>
		/// The room position the character was spawned at, and the hero it was spawned as.
		/// </summary>
		public int Position { get; set; }

		public string UnitID { get; set; }

		/// <summary>
		/// Gives the character's visual loader the template of this hero; an unknown hero changes nothing.
		/// </summary>
		public void SetCharacterTemplatePath(string heroId)
		{
			var hero = GameDatabase.Instance.Heroes.FirstOrDefault(h => h.HeroID == heroId);
			var loader = GameObject.GetComponentInChildren<VisualCharacterLoaderComponent>(true);
			if (hero != null && loader != null)
			{
				loader.TemplatePath = hero.TemplatePath;
			}
		}

		/// <summary>
		/// Plays the camera clip of the menu room the character stands in; outside a room nothing plays.
		/// </summary>
		public void PlayCameraAnimation(string clipName, bool loop)
		{
			var room = GameObject.GetNearestComponent<MainMenuRoomComponent>();
			if (room != null)
			{
				room.PlayCameraAnimation(clipName, loop);
			}
		}

		List<MorphemeMessage> delayedMorphemeMessages;
		List<MorphemeMessage> nextVictoryMessages = new List<MorphemeMessage>();
		Dictionary<string, List<MorphemeMessage>> waitingForTag;
		bool firstUpdateDone;
		bool? shouldEnableDynamicJoints;
		Action scaleAction;
		bool hasRagdoll;
		bool _interruptWasCalledInCurrentFrame;
		GameObject lookAtTarget;
		RecoveryAnimationType inRecoveryAnimation;
		RecoveryAnimationType recoveryAnimationCanMove;
		RagdollWindComponent ragdollWind;
		List<WeaponRigidBodyComponent> weaponRigidBodies;
		List<BaseRigAnimation> rigAnimations = new List<BaseRigAnimation>();
		EventHandler<DamageReceivedEventArgs> onDeathDelegate;

		bool interruptWasCalledInCurrentFrame
		{
			set
			{
				_interruptWasCalledInCurrentFrame = value;
			}
		}

		string characterName;
		string clipRatioNode;

		/// <summary>
		/// The network's control parameter node that takes the clip ratio (SetClipRatio).
		/// </summary>
		public string ClipRatioNode
		{
			set
			{
				clipRatioNode = value;
			}
		}

		/// <summary>
		/// The clip ratio goes to the network's control parameter named by ClipRatioNode.
		/// </summary>
		public override void SetClipRatio(float ratio)
		{
			if (clipRatioNode != null)
				Morpheme.SetFloat(Morpheme.GetNodeIDFromNodeName(clipRatioNode), ratio);
		}

		/// <summary>
		/// The character this animator plays.
		/// </summary>
		CharacterComponent Character
		{
			get { return GameObject.GetComponent<CharacterComponent>(); }
		}

		/// <summary>
		/// The skill the character applies now; null when none.
		/// </summary>
		SkillComponent CurrentSkill
		{
			get
			{
				var character = Character;
				return character != null && character.SkillManager != null ? character.SkillManager.CurrentlyApplyingSkill : null;
			}
		}

		/// <summary>
		/// No skill applies, or the current one has not started yet (it is idle or still aimed).
		/// </summary>
		bool CurrentSkillNotStarted
		{
			get { return CurrentSkill == null || CurrentSkill.State == SkillComponent.SkillState.SkillIdle || CurrentSkill.State == SkillComponent.SkillState.TargetSelected; }
		}

		/// <summary>
		/// No skill applies, or the current one is done.
		/// </summary>
		bool CurrentSkillComplete
		{
			get { return CurrentSkill == null || CurrentSkill.IsSkillDone; }
		}

		/// <summary>
		/// The current skill's animation may be interrupted.
		/// </summary>
		bool CurrentSkillStable
		{
			get { return CurrentSkill != null && CurrentSkill.SkillCanBeInterrupted; }
		}

		SkillComponent cancelledSkill;
		/// <summary>
		/// The current skill was cancelled here (at death); a skill applied after it is not.
		/// </summary>
		bool CurrentSkillCancelled
		{
			get { return CurrentSkill != null && cancelledSkill == CurrentSkill; }
			set { cancelledSkill = value ? CurrentSkill : null; }
		}

		/// <summary>
		/// The current skill moves the character (a SkillMovementComponent is among its effects).
		/// </summary>
		bool CurrentSkillEnablesRootMotion
		{
			get { return CurrentSkill != null && CurrentSkill.GameObject.GetComponent<SkillMovementComponent>(true) != null; }
		}

		/// <summary>
		/// The current skill's animation is over: the skill is interrupted so the character can act again.
		/// </summary>
		void SkillAnimationComplete()
		{
			if (CurrentSkill != null)
				CurrentSkill.InterruptSkillAnimation(true);
		}

		/// <summary>
		/// The skill's recovery while one plays (StartRecoveryAnimation), the skill while the
		/// character applies one, else none.
		/// </summary>
		AnimationStage AnimationStage
		{
			get
			{
				if (inRecoveryAnimation != RecoveryAnimationType.None)
					return AnimationStage.SkillRecovery;
				return CurrentSkill != null ? AnimationStage.Skill : AnimationStage.None;
			}
		}

		/// <summary>
		/// Moves on to the next Morpheme frame: the messages held back for it are sent, and, when a
		/// graph is named, the messages waiting for that graph too.
		/// </summary>
		void NextMorphemeFrame(string reachedGraph)
		{
			var messages = new List<MorphemeMessage>(delayedMorphemeMessages);
			delayedMorphemeMessages.Clear();

			List<MorphemeMessage> waiting;
			if (reachedGraph != null && waitingForTag.TryGetValue(reachedGraph, out waiting))
			{
				waitingForTag.Remove(reachedGraph);
				messages.AddRange(waiting);
			}

			foreach (var message in messages)
				SendMorphemeMessage(message);
		}

		/// <summary>
		/// Whether the dynamic joints are to be enabled: they are in use and the character has its
		/// ragdoll. Worked out once, again after a component is added or removed.
		/// </summary>
		bool EnableDynamicJointsIfNecessary()
		{
			if (shouldEnableDynamicJoints == null)
				shouldEnableDynamicJoints = useDynamicJoints && GameObject.GetComponent<RagdollComponent>() != null;
			return shouldEnableDynamicJoints.Value;
		}

		/// <summary>
		/// On a rescale, the network is sent the character's scale message.
		/// </summary>
		void OnRescale()
		{
			SendMorphemeMessage(scaleMMsg);
		}

		protected override void OnCreate()
		{
			base.OnCreate();

			Morpheme.MorphemeUpdateBeginEvent += OnMorphemeUpdateBegin;
			Morpheme.MorphemeUpdateEndEvent += OnMorphemeUpdateEnd;

			delayedMorphemeMessages = new List<MorphemeMessage>();
			waitingForTag = new Dictionary<string, List<MorphemeMessage>>();

			// A default scale message is chosen only when none was configured and scaling is
			// supported.
			if (scaleMMsg == MorphemeMessage.Invalid && supportsScaling)
			{
				// The scaleID samples currenlty resize the .mling and its dependencies to fit different scaling functions.
				// It may be better to simply allow artists to define those variations themselves, but for now we are just
				// using this hardcoded hack as a cut.

				if (GameObject.Name != "")
				{
					scaleMMsg = MorphemeMessage.Scale_Performance_12;
				}
				else
				{
					scaleMMsg = MorphemeMessage.Scale_Performance_12;
				}

				Log.Assert(scaleMMsg != MorphemeMessage.Invalid, GameObject.Name + ":Scale message id invalid for supportsScaling=true");
			}

			recoveryAnimationCanMove = RecoveryAnimationType.None;
		}

		public override void OnStart()
		{
			base.OnStart();
			spawnStartTime = World.TotalTime;
			characterName = GameObject.Name;

			if (!morphemeEnabled)
				return;

			if (!hasRagdoll)
			{
				hasRagdoll = GameObject.GetComponent<RagdollComponent>() != null;
			}

			// Hook enabled/disabled event
			GameObject.AnyChildComponentAdded += (object obj, ComponentListItemArgs comp) =>
			{
				// Reset chache
				shouldEnableDynamicJoints = null;
			};
			// Adding or removing any component clears the cached dynamic-joint choice, so it is
			// worked out again on next use.
			GameObject.AnyChildComponentRemoved += (object obj, ComponentListItemArgs comp) =>
			{
				// Reset chache
				shouldEnableDynamicJoints = null;
			};

			// Flagging a state change makes the first update apply the Discard rule in
			// SendMorphemeMessage.
			characterStateindex = MorphemeCharacterState.GameplayIdle;
			characterStateChanged = true;

			// A skill still running at death, on a character without a ragdoll, is finalized and
			// marked cancelled before the interrupt. AnimationInStableState then sees it as
			// stable.
			onDeathDelegate = (sender, e) =>
			{
				if (!CurrentSkillNotStarted && !CurrentSkillComplete && GameObject.GetComponent<RagdollComponent>() == null)
				{
					CurrentSkill.InterruptSkillAnimation(true);
					CurrentSkillCancelled = true;
				}
				InterruptAnimation();
			};

			Character.Health.DeathEvent += onDeathDelegate;
		}

		void OnMorphemeUpdateBegin(object sender, EventArgs e)
		{
			// Only the first begin event does work. The flag is not cleared here.
			if (morphemeUpdateBegan)
				return;

			morphemeUpdateBegan = true;
			if (AnimationStage == AnimationStage.None)
			{
				NextMorphemeFrame(null);
			}
		}

		void OnMorphemeUpdateEnd(object sender, EventArgs e)
		{
			// characterStateChanged lasts for a single morpheme update.
			characterStateChanged = false;
		}

		/// <summary>
		/// Clears the ragdoll and impulse flags left by a previous death.
		/// </summary>
		void MorphemeRegisteredEventToCleanUpPreviousState(object sender, EventArgs e)
		{
			impulseApplied = hasRagdoll = false;
		}

		protected override void SetupSerializationValue(MorphemeID morphemeID)
		{
		}

		/// <summary>
		/// A message is known to the network by its name.
		/// </summary>
		protected override int GetMessageID(MorphemeMessage message)
		{
			return Morpheme.GetMessageId(message.ToString());
		}

		/// <summary>
		/// A control parameter is known to the network by its node name.
		/// </summary>
		protected override int GetControlParameterID(MorphemeID controlParameter)
		{
			return Morpheme.GetNodeIDFromNodeName(controlParameter.ToString());
		}

		[Scriptable]
		public void StartLookAt(GameObject target)
		{
			lookAtTarget = target;
		}

		[Scriptable]
		public void StopLookAt()
		{
			lookAtTarget = null;
		}

		public override void OnStop()
		{
			if (Character != null && onDeathDelegate != null)
			{
				Character.Health.DeathEvent -= onDeathDelegate;
				onDeathDelegate = null;
			}

			Morpheme.MorphemeUpdateBeginEvent -= OnMorphemeUpdateBegin;
			Morpheme.MorphemeUpdateEndEvent -= OnMorphemeUpdateEnd;

			// SendMorphemeMessage and InterruptAnimation use these lists, so they must not run
			// after OnStop.
			delayedMorphemeMessages = null;
			waitingForTag = null;

			base.OnStop();
		}

		public virtual void PlayCurrentSkillAnimation(SkillComponent skill) { }

		public void StartRecoveryAnimation(SkillComponent skill, bool canMoveWithoutInterrupting)
		{
			inRecoveryAnimation = skill.RecoveryAnimationType;
		}

		public bool CanStartNewSkill
		{
			get
			{
				// Equivalent to AnimationStage != SkillRecovery.
				return AnimationStage == AnimationStage.None || !InSkillRecoveryAnimation;
			}
		}
		
		public bool InSkillRecoveryAnimation
		{
			get
			{
				return AnimationStage == AnimationStage.SkillRecovery;
			}
		}

		/// <summary>
		/// 1 while the character applies a skill (its cast animation plays), else 0.
		/// </summary>
		public int IsCastingAnim
		{
			get
			{
				CharacterComponent character = GameObject.GetComponent<CharacterComponent>();
				return character != null && character.SkillManager != null && character.SkillManager.CurrentlyApplyingSkill != null ? 1 : 0;
			}
		}

		public event EventHandler<RecoveryAnimationType> RecoveryAnimationEnded;

		private bool needToUpdateBoneTransforms = true;
		private bool askNeedTransformDataChanged = true;

		/// <summary>
		/// Raised, while the animator asks for it (AskNeedTransformDataChanged), when its need for
		/// Morpheme's bone transforms changes.
		/// </summary>
		public event EventHandler NeedTransformDataChanged;

		/// <summary>
		/// Whether the animator needs Morpheme to keep updating its bone transforms.
		/// </summary>
		public bool NeedToUpdateBoneTransforms
		{
			get { return needToUpdateBoneTransforms; }
			set
			{
				if (needToUpdateBoneTransforms == value)
					return;
				needToUpdateBoneTransforms = value;
				if (askNeedTransformDataChanged && NeedTransformDataChanged != null)
					NeedTransformDataChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Whether the animator tells of changes of its need (off once its character is dead).
		/// </summary>
		public bool AskNeedTransformDataChanged
		{
			get { return askNeedTransformDataChanged; }
			set { askNeedTransformDataChanged = value; }
		}

		/// <summary>
		/// Whether the animator will go on needing transform data: it still asks and still needs it.
		/// </summary>
		public bool WillNeedTransformDataChanged
		{
			get { return askNeedTransformDataChanged && needToUpdateBoneTransforms; }
		}

		public override void SendMorphemeMessage(MorphemeMessage msgID)
		{
			if (msgID != MorphemeMessage.Invalid)
			{
				// Drops the message if messages are already queued for the current graph, if the
				// same message is already delayed, or if it is marked Discard and arrives during a
				// state-change update for a different graph.
				if (waitingForTag.ContainsKey(characterStateindex.ToString()) || delayedMorphemeMessages.Contains(msgID) ||
						(characterStateChanged && MorphemeMessageAttributes[msgID].ValidState != characterStateindex.ToString() &&
						MorphemeMessageAttributes[msgID].Action == ValidAnimationStateAttribute.ActionWhenNotValid.Discard))
				{
					return;
				}

				// Proceeds when the graph matches, when the state is "Any", or when the valid
				// state does not share the graph's first three characters. Example: with graph
				// "GameplayIdle", a message valid in "GameplayAttack" shares "Gam" and is logged
				// as an error, while one valid in "VictoryLoop" is queued. characterStateindex.ToString() must be at
				// least three characters long.
				if (MorphemeMessageAttributes[msgID].ValidState == characterStateindex.ToString() || MorphemeMessageAttributes[msgID].ValidState == "Any" ||
						!MorphemeMessageAttributes[msgID].ValidState.StartsWith(characterStateindex.ToString().Substring(0, 3)))
				{
					// Messages for a graph not yet reached are queued under that graph's name and
					// are not sent now.
					if (MorphemeMessageAttributes[msgID].ValidState != characterStateindex.ToString() && MorphemeMessageAttributes[msgID].ValidState != "Any")
					{
						//delay message if that state has not yet been reached
						var message = "Character " + (GameObject.GetComponent<CharacterComponent>().Faction?.Type == FactionType.Ally ? "left" :
							"right") + " message cannot be sent as current graph is " + characterStateindex.ToString() + " instead of " +
							MorphemeMessageAttributes[msgID].ValidState;
						
						if (!waitingForTag.ContainsKey(MorphemeMessageAttributes[msgID].ValidState))
						{
							waitingForTag.Add(MorphemeMessageAttributes[msgID].ValidState, new List<MorphemeMessage>());
						}

						waitingForTag[MorphemeMessageAttributes[msgID].ValidState].Add(msgID);

						Log.Warning(message, "MSC_E1");
						return;
					}

					base.SendMorphemeMessage(msgID);
				}
				else
				{
					Log.Error("Message " + msgID + " can only be sent when character is in " +
							MorphemeMessageAttributes[msgID].ValidState + " animation state, reached " + characterStateindex.ToString(), "MSC_E1");
				}
			}
		}

		public override void InterruptAnimation()
		{
			// Does nothing unless the animator is running.
			if (!Started) { return; }

			if (IsGameplay &&
				AnimationStage != AnimationStage.None)
			{
				// During gameplay with an active stage, pending victory messages give way to Dead.
				// The delayed list is cleared first, so a delayed Dead is not dropped as a
				// duplicate.
				if (nextVictoryMessages != null && nextVictoryMessages.Count > 0)
				{
					nextVictoryMessages.Clear();
					delayedMorphemeMessages.Clear();
					SendMorphemeMessage(MorphemeMessage.Dead);
				}
				else if (CurrentSkillEnablesRootMotion)
				{
					SkillAnimationComplete();
				}
			}
			else if (nextVictoryMessages != null)
			{
				// Outside gameplay, or with no active stage, pending victory messages are only
				// withdrawn from the delayed list (after OnVictory, which sent them, none are pending).
				foreach(MorphemeMessage x in nextVictoryMessages)
				{
					delayedMorphemeMessages.Remove(x);
				}
				nextVictoryMessages.Clear();
			}
		}

		internal override void OnRevive(bool forceRevive = false)
		{
			characterDead = false;

			// Restores the name that a ragdoll death replaced with "Ragdoll".
			if (hasRagdoll)
			{
				hasRagdoll = false;
				GameObject.Name = characterName;
			}
		}

		internal override void OnDeath(Vector3 killingBlow, bool useRagdoll)
		{
			// A ragdoll death hands the body to physics: morpheme is disabled, and the kinematics
			// component decides on dynamic joints.
			if (useRagdoll)
			{
				this.UseMorpheme = false;
				this.hasRagdoll = true;
				this.GameObject.Name = "Ragdoll";

				this.OnDestroy();

				this.shouldEnableDynamicJoints = null;
				this.GameObject.GetComponent<GameKinematicsComponent>().updateDynamicJoints = EnableDynamicJointsIfNecessary;

				this.scaleAction = this.OnRescale;

				var ragdoll = this.GameObject.GetComponent<RagdollComponent>();
				ragdoll.Impulse = killingBlow;
				// Once the ragdoll attaches, each weapon gets the character as its only owner.
				// Each weapon receives its own array.
				ragdoll.OnAttached = delegate ()
				{
					var uwc = this.GameObject.GetComponent<UnitWeaponComponent>();
					if (uwc != null)
					{
						var owners = new List<GameObject>();
						owners.Add(this.GameObject);
						if (uwc.main != null) uwc.main.OwnerGameObjects = owners.ToArray();
						if (uwc.off != null) uwc.off.OwnerGameObjects = owners.ToArray();
					}
				};

				var anim = this.GameObject.GetComponent<CharacterAnimatorComponent>();
				this.ragdollWind = anim.GameObject.GetComponent<RagdollWindComponent>();
				if (anim.weaponRigidBodies != null)
				{
					anim.weaponRigidBodies.ForEach(delegate (WeaponRigidBodyComponent x)
					{
						x.GameObject.AddComponent<RagdollComponent>();
						x.GameObject.RemoveComponent<RagdollComponent>();
					});
				}
			}
			else
			{
				// A death without a ragdoll marks the character as unrooted instead.
				this.GameObject.AddComponent<UnrootedStateComponent>();
			}
			// Both death paths mark the character dead and then jump to the death animation.
			this.characterDead = true;
			SendMorphemeMessage(MorphemeMessage.Dead);
		}

		internal override void OnHurt(SkillDamageComponent skillDamage, Vector3 hitDirection)
		{
			// Set once per life. MorphemeRegisteredEventToCleanUpPreviousState clears it.
			if (!this.impulseApplied)
			{
				this.impulseApplied = true;
			}
		}

		internal override void OnVictory()
		{
			// Omit the message if it has not been sent.
			// This may happen under weird circumstances where the battle ends, but the combatant was unable
			// to receive the VictoryMessageLooping_Update or VictoryMessageToLooping messages.
			if (nextVictoryMessages != null)
			{
				nextVictoryMessages.ForEach(delegate(MorphemeMessage msg)
				{
					SendMorphemeMessage(msg);
				});
				nextVictoryMessages = null;
			}
		}

		internal void AddRigAnimation(BaseRigAnimation rigAnimation)
		{
			rigAnimations.Add(rigAnimation);
		}
	}

	/// <summary>
	/// The stage a character's animation is in (CharacterAnimatorComponent.AnimationStage).
	/// </summary>
	public enum AnimationStage
	{
		None,
		Skill,
		SkillRecovery
	}

	/// <summary>
	/// ValidState names the graph a message needs, or "Any". Wait queues the message until that
	/// graph is reached. Discard drops it when it arrives during a state-change update.
	/// </summary>
	class ValidAnimationStateAttribute : Attribute
	{
		public enum ActionWhenNotValid
		{
			Wait = 0,
			Discard = 1
		}

		public string ValidState
		{
			get;
			private set;
		}

		public ActionWhenNotValid Action
		{
			get;
			private set;
		}

		public ValidAnimationStateAttribute(string validState, ActionWhenNotValid action = ActionWhenNotValid.Wait)
		{
			ValidState = validState;
			Action = action;
		}
	}
}
