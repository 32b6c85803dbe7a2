/*
 * Drives a boss's animation network from gameplay: scripts, skills and character events become
 * messages and control parameters pushed through the morpheme animator base, keyed by the two
 * enums at the end. OnStart finds the character manager and the look-at target, then pushes the
 * start-up look-at and spawn settings. OnUpdate keeps the look-at object on the followed character
 * each frame. An isDead flag gates death, revival, interrupts and movement. An
 * inSkillRecoveryAnimation flag links StartRecoveryAnimation, its AnimationEnded callback,
 * interrupts and CanStartNewSkill. Two tables map animation indices to state tags and back.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Util;
using Game;
using Ixtarex.Sequences;
using Ixtarex.Templates;

namespace Game
{
	[ScriptableAttribute]
	internal class BossAnimatorComponent : GameMorphemeAnimatorComponent<
		BossAnimatorComponent.BossMorphemeID,
		BossAnimatorComponent.BossMorphemeMessage>,
		ISkillAnimator
	{
		private bool _shouldLookAtPlayer;

		private bool _shouldUseSpawnAnimation;

		private MainCharacterManagerComponent mainCharacterManager;

		private GameObject lookAtObject;

		private GameObject defaultLookAtObject;

		private bool inSkillRecoveryAnimation;

		private int _layerIndex_LocomotionAdditive;

		private int _layerIndex_Hits;

		private int _layerIndex_Attack;

		private string clipRatioNode;

		public override Dictionary<int, string> AnimIndexToTagTable
		{
			get
			{
				// A fresh dictionary is built on each read, so callers never share one instance.
				// AnimIndex_Values is its exact inverse, so an entry added or renumbered here must
				// be matched there; index 0 is also the fallback tag named in
				// PlayCurrentSkillAnimation.
				return new Dictionary<int, string>
				{
					{
						0,
						"Attack1"
					},
					{
						1,
						"Attack2"
					},
					{
						2,
						"Attack3"
					},
					{
						3,
						"Attack4"
					},
					{
						4,
						"Attack5"
					},
					{
						5,
						"Attack6"
					},
					{
						16384,
						"Skill1_Ready"
					},
					{
						16640,
						"Skill1_Perform"
					},
					{
						16896,
						"Skill2_Ready"
					},
					{
						17152,
						"Skill2_Perform"
					},
					{
						17408,
						"Skill3_Ready"
					},
					{
						17664,
						"Skill3_Perform"
					},
					{
						17920,
						"Skill_Stop"
					},
					{
						131072,
						"Arrive"
					},
					{
						262144,
						"BossLook"
					},
					{
						262145,
						"BossLook2"
					},
					{
						327680,
						"BE_Additive"
					},
					{
						327681,
						"HE_Additive"
					},
					{
						458752,
						"Attack_Additive"
					},
					{
						524288,
						"AxePos_Left"
					},
					{
						524289,
						"AxePos_Right"
					},
					{
						524290,
						"AxePos_Center"
					},
					{
						524291,
						"AxePos_Custom"
					},
					{
						524292,
						"AxePos_2"
					},
					{
						589824,
						"Stand_Attack"
					},
					{
						655360,
						"Attack_Finish_Hit"
					},
					{
						655361,
						"Attack_Finish_Miss"
					},
					{
						655362,
						"Attack_Finish_Escape"
					},
					{
						655363,
						"FireBreath"
					},
					{
						655364,
						"SlamHit"
					},
					{
						655365,
						"Roar"
					},
					{
						655366,
						"FlightBreakHit"
					},
					{
						655367,
						"StunStart"
					},
					{
						655368,
						"StunEnd"
					},
					{
						655369,
						"Taunt"
					},
					{
						720896,
						"Death"
					},
					{
						786432,
						"Hit_1"
					},
					{
						786433,
						"Hit_2"
					},
					{
						786434,
						"Hit_3"
					},
					{
						786435,
						"Hit_4"
					},
					{
						786436,
						"Hit_5"
					},
					{
						786437,
						"Hit_6"
					},
					{
						786438,
						"Hit_7"
					},
					{
						786439,
						"Hit_8"
					},
					{
						786440,
						"Hit_9"
					},
					{
						786441,
						"Hit_10"
					},
					{
						983040,
						"Idle_Stand"
					},
					{
						983041,
						"Idle_Fly"
					},
					{
						983042,
						"Idle_NearStand"
					},
					{
						983043,
						"Idle_NearFly"
					},
					{
						983044,
						"Idle_Fall"
					},
					{
						983045,
						"Idle_Ground"
					},
					{
						983046,
						"Idle_Low"
					},
					{
						983047,
						"Idle_InWater"
					},
					{
						983048,
						"Idle_Grounded"
					},
					{
						983049,
						"Idle_LowFly"
					},
					{
						1048576,
						"Fly_Far"
					},
					{
						1048577,
						"Fly_Near"
					},
					{
						1114112,
						"At_Far"
					},
					{
						1114113,
						"At_Near"
					},
					{
						1310720,
						"Walk_LookAt_Left"
					},
					{
						1310721,
						"Walk_LookAt_Right"
					},
					{
						1310722,
						"Walk_LookAt_Up"
					},
					{
						1310723,
						"Walk_LookAt_Down"
					},
					{
						1376256,
						"Run_LookAt_Left"
					},
					{
						1376257,
						"Run_LookAt_Right"
					},
					{
						1376258,
						"Run_LookAt_Up"
					},
					{
						1376259,
						"Run_LookAt_Down"
					},
					{
						1441792,
						"Run_Back_LookAt_Left"
					},
					{
						1441793,
						"Run_Back_LookAt_Right"
					},
					{
						1441794,
						"Run_Back_LookAt_Up"
					},
					{
						1441795,
						"Run_Back_LookAt_Down"
					}
				};
			}
		}

		public override Dictionary<string, int> AnimIndex_Values
		{
			get
			{
				// The inverse of AnimIndexToTagTable, also rebuilt on each read; keep the two
				// tables in step, key for key.
				return new Dictionary<string, int>
				{
					{
						"Attack1",
						0
					},
					{
						"Attack2",
						1
					},
					{
						"Attack3",
						2
					},
					{
						"Attack4",
						3
					},
					{
						"Attack5",
						4
					},
					{
						"Attack6",
						5
					},
					{
						"Skill1_Ready",
						16384
					},
					{
						"Skill1_Perform",
						16640
					},
					{
						"Skill2_Ready",
						16896
					},
					{
						"Skill2_Perform",
						17152
					},
					{
						"Skill3_Ready",
						17408
					},
					{
						"Skill3_Perform",
						17664
					},
					{
						"Skill_Stop",
						17920
					},
					{
						"Arrive",
						131072
					},
					{
						"BossLook",
						262144
					},
					{
						"BossLook2",
						262145
					},
					{
						"BE_Additive",
						327680
					},
					{
						"HE_Additive",
						327681
					},
					{
						"Attack_Additive",
						458752
					},
					{
						"AxePos_Left",
						524288
					},
					{
						"AxePos_Right",
						524289
					},
					{
						"AxePos_Center",
						524290
					},
					{
						"AxePos_Custom",
						524291
					},
					{
						"AxePos_2",
						524292
					},
					{
						"Stand_Attack",
						589824
					},
					{
						"Attack_Finish_Hit",
						655360
					},
					{
						"Attack_Finish_Miss",
						655361
					},
					{
						"Attack_Finish_Escape",
						655362
					},
					{
						"FireBreath",
						655363
					},
					{
						"SlamHit",
						655364
					},
					{
						"Roar",
						655365
					},
					{
						"FlightBreakHit",
						655366
					},
					{
						"StunStart",
						655367
					},
					{
						"StunEnd",
						655368
					},
					{
						"Taunt",
						655369
					},
					{
						"Death",
						720896
					},
					{
						"Hit_1",
						786432
					},
					{
						"Hit_2",
						786433
					},
					{
						"Hit_3",
						786434
					},
					{
						"Hit_4",
						786435
					},
					{
						"Hit_5",
						786436
					},
					{
						"Hit_6",
						786437
					},
					{
						"Hit_7",
						786438
					},
					{
						"Hit_8",
						786439
					},
					{
						"Hit_9",
						786440
					},
					{
						"Hit_10",
						786441
					},
					{
						"Idle_Stand",
						983040
					},
					{
						"Idle_Fly",
						983041
					},
					{
						"Idle_NearStand",
						983042
					},
					{
						"Idle_NearFly",
						983043
					},
					{
						"Idle_Fall",
						983044
					},
					{
						"Idle_Ground",
						983045
					},
					{
						"Idle_Low",
						983046
					},
					{
						"Idle_InWater",
						983047
					},
					{
						"Idle_Grounded",
						983048
					},
					{
						"Idle_LowFly",
						983049
					},
					{
						"Fly_Far",
						1048576
					},
					{
						"Fly_Near",
						1048577
					},
					{
						"At_Far",
						1114112
					},
					{
						"At_Near",
						1114113
					},
					{
						"Walk_LookAt_Left",
						1310720
					},
					{
						"Walk_LookAt_Right",
						1310721
					},
					{
						"Walk_LookAt_Up",
						1310722
					},
					{
						"Walk_LookAt_Down",
						1310723
					},
					{
						"Run_LookAt_Left",
						1376256
					},
					{
						"Run_LookAt_Right",
						1376257
					},
					{
						"Run_LookAt_Up",
						1376258
					},
					{
						"Run_LookAt_Down",
						1376259
					},
					{
						"Run_Back_LookAt_Left",
						1441792
					},
					{
						"Run_Back_LookAt_Right",
						1441793
					},
					{
						"Run_Back_LookAt_Up",
						1441794
					},
					{
						"Run_Back_LookAt_Down",
						1441795
					}
				};
			}
		}

		/// <summary>
		/// Read only in OnStart, so it has an effect only if set before the component starts.
		/// </summary>
		[Scriptable]
		public bool ShouldLookAtPlayer
		{
			set
			{
				this._shouldLookAtPlayer = value;
			}
		}

		/// <summary>
		/// Creates the default look-at object on first use, so the value can be set before OnStart,
		/// which then reuses this object and its position. OnUpdate still moves the current look-at
		/// object whenever a character manager was found.
		/// </summary>
		public Vector3 BaseLookAtValue
		{
			set
			{
				if (this.defaultLookAtObject == null)
				{
					this.defaultLookAtObject = new GameObject("LookAt");
				}
				this.defaultLookAtObject.LocalPosition = value;
			}
		}

		/// <summary>
		/// Like ShouldLookAtPlayer, consulted only in OnStart, where it plays spawn variant 0.
		/// </summary>
		public bool ShouldUseSpawnAnimation
		{
			set
			{
				this._shouldUseSpawnAnimation = value;
			}
		}

		internal override bool IsGameplay
		{
			get
			{
				// False when the root has no GameplayComponent: the null-conditional gives null,
				// and null == true is false.
				return World.Root.GetComponent<GameplayComponent>(true)?.IsActionPhase == true;
			}
		}

		/// <summary>
		/// A boss message is pushed as its enum value (see BossMorphemeMessage).
		/// </summary>
		protected override int GetMessageID(BossMorphemeMessage message)
		{
			return (int)message;
		}

		/// <summary>
		/// A boss parameter is pushed as its enum value (see BossMorphemeID).
		/// </summary>
		protected override int GetControlParameterID(BossMorphemeID controlParameter)
		{
			return (int)controlParameter;
		}

		internal override ISkillAnimator SkillAnimator
		{
			get
			{
				return this;
			}
		}

		/// <summary>
		/// True while a recovery animation runs, or when AnimIndex lies outside the inclusive range
		/// SkillNoInterruptFirst..SkillNoInterruptLast. With the range 16384..17920 and AnimIndex
		/// 16640 it is false unless recovering; with AnimIndex 0 it is true. If First is greater
		/// than Last, no index falls in the range, so it is always true.
		/// </summary>
		public bool CanStartNewSkill
		{
			get
			{
				return this.InSkillRecoveryAnimation || this.SkillNoInterruptFirst > base.AnimIndex || base.AnimIndex > this.SkillNoInterruptLast;
			}
		}

		/// <summary>
		/// The first and last animation states a new skill may not interrupt (template-set).
		/// </summary>
		public int SkillNoInterruptFirst { get; set; }

		public int SkillNoInterruptLast { get; set; }

		/// <summary>
		/// The network's control parameter node that takes the clip ratio (SetClipRatio).
		/// </summary>
		public string ClipRatioNode
		{
			set
			{
				this.clipRatioNode = value;
			}
		}

		/// <summary>
		/// Set by StartRecoveryAnimation; cleared by its AnimationEnded callback, a new skill, an
		/// interrupt or death.
		/// </summary>
		public bool InSkillRecoveryAnimation
		{
			get
			{
				return this.inSkillRecoveryAnimation;
			}
		}

		[Scriptable]
		public GameObject VFXOrigin
		{
			set
			{
			}
		}

		/// <summary>
		/// Only a true value acts, and only while alive; false does nothing, so this setter cannot
		/// cancel an escape.
		/// </summary>
		[Scriptable]
		public bool UseEscapeAnimation
		{
			set
			{
				if (value && !this.IsDead)
				{
					base.PushMessage(BossMorphemeMessage.Escape);
				}
			}
		}

		/// <summary>
		/// Raised with Complete or RegainMovement when a recovery animation ends, and with
		/// RegainMovement on the network's RequestRecovery event.
		/// </summary>
		public event EventHandler<RecoveryAnimationType> RecoveryAnimationEnded;

		/// <summary>
		/// The default look-at object is created here only if BaseLookAtValue has not already made
		/// it. The look-at flag and spawn pushes are issued only after base.OnStart has run.
		/// </summary>
		public override void OnStart()
		{
			this.mainCharacterManager = World.Root.GetComponent<MainCharacterManagerComponent>(true);
			if (this.defaultLookAtObject == null)
			{
				this.defaultLookAtObject = new GameObject("LookAt");
			}
			this.lookAtObject = this.defaultLookAtObject;
			this._layerIndex_LocomotionAdditive = 1;
			this._layerIndex_Hits = 3;
			this._layerIndex_Attack = 4;
			base.OnStart();
			if (this._shouldLookAtPlayer)
			{
				base.SetBool((BossMorphemeID)40, true);
			}
			if (this._shouldUseSpawnAnimation)
			{
				base.PushMorpheme(BossMorphemeID.SpawnIndex, 0);
				base.PushMessage(BossMorphemeMessage.SpawnAnimation1);
			}
		}

		public override void OnPostStart()
		{
			base.OnPostStart();
			// Look-at is enabled only if the game is in its action phase at this moment; nothing
			// in this class re-evaluates it later.
			base.PushMorpheme(BossMorphemeID.UseLookAt, this.IsGameplay ? 1 : 0);
		}

		public override void OnUpdate()
		{
			// Each frame the current look-at object, default or custom, is placed 1.2 units below
			// the followed character; a character at (4, 3, 0) gives (4, 1.8, 0).
			if (this.mainCharacterManager != null && this.lookAtObject != null)
			{
				this.lookAtObject.LocalPosition = this.mainCharacterManager.CharacterFollowed.GameObject.LocalPosition - new Vector3(0f, 1.2f, 0f);
			}
			base.OnUpdate();
		}

		public override void OnStop()
		{
			base.OnStop();
		}

		/// <summary>
		/// The ratio goes to the network's control parameter named by ClipRatioNode.
		/// </summary>
		public override void SetClipRatio(float ratio)
		{
			// Does nothing until both the network and the node name exist; the node ID is looked
			// up by name on every call.
			if (base.Morpheme != null && this.clipRatioNode != null)
			{
				base.Morpheme.SetFloat(base.Morpheme.GetNodeIDFromNodeName(this.clipRatioNode), ratio);
			}
		}

		[Scriptable]
		public void GoToNearStance(MethodBlock.EventOut eventOut)
		{
			base.PushMessage(BossMorphemeMessage.GoNear);
			// Each call adds another handler, which triggers eventOut on any later AnimationEnded,
			// not only the end of the near stance.
			base.AnimationEnded += delegate
			{
				eventOut.Trigger(false, null);
			};
		}

		[Scriptable]
		public void GoToFarStance(MethodBlock.EventOut eventOut)
		{
			base.PushMessage(BossMorphemeMessage.GoFar);
		}

		[Scriptable]
		public void SetLookAt(Vector3? position)
		{
			// A null position falls back to the default object. Otherwise a new object named after
			// the position text is created, and OnUpdate moves it like any look-at object.
			this.lookAtObject = ((!position.HasValue) ? this.defaultLookAtObject : new GameObject(position.ToString()));
		}

		[Scriptable]
		public void SetLookAtObject(GameObject go)
		{
			this.lookAtObject = (go ?? this.defaultLookAtObject);
		}

		/// <summary>
		/// Moves the boss to the position and pushes, as a 0..1 SkillIndex, the direction in the XY
		/// plane of the vector from the new position back to the old one. Angle is negated,
		/// converted from radians at 57.29578 degrees each, shifted by 180 and wrapped by one 360
		/// step either way.
		/// </summary>
		[Scriptable]
		public void SetSkillPosition(Vector3 position)
		{
			Vector3 localPos = this.GameObject.LocalPosition;
			this.GameObject.LocalPosition = position;
			float angleDegrees = -(localPos - position).Sizzle.XY.Angle;
			angleDegrees *= 57.29578f;
			angleDegrees += 180f;
			if (angleDegrees < 0f)
			{
				angleDegrees += 360f;
			}
			if ((double)angleDegrees > 360.0)
			{
				angleDegrees -= 360f;
			}
			// Angle 0 gives 180 degrees and 0.5. Angle pi/2 gives -90 + 180 = 90 and 0.25. Angle
			// -pi/2 gives 270 and 0.75. Exactly 360 is not wrapped and gives 1.
			float value = angleDegrees / 360f;
			base.PushMorpheme(BossMorphemeID.SkillIndex, value);
		}

		[Scriptable]
		public void PlaySpawnAnimation1()
		{
			// Both spawn methods send the same SpawnAnimation1 message; SpawnIndex, pushed first,
			// picks variant 0 here and 1 in PlaySpawnAnimation2.
			base.PushMorpheme(BossMorphemeID.SpawnIndex, 0);
			base.PushMessage(BossMorphemeMessage.SpawnAnimation1);
		}

		[Scriptable]
		public void PlaySpawnAnimation2()
		{
			base.PushMorpheme(BossMorphemeID.SpawnIndex, 1);
			base.PushMessage(BossMorphemeMessage.SpawnAnimation1);
		}

		[Scriptable]
		public void ForceIdle()
		{
			base.PushMessage(BossMorphemeMessage.Idle);
		}

		internal override void UpdateMovement(Vector2 moveVector, float baseMoveSpeed, float buffedMoveSpeedModifier, float skillMoveSpeedModifier)
		{
			// A dead boss hands the base a zero move vector and zero speeds, so no movement gets
			// through while dead.
			if (this.IsDead)
			{
				moveVector = default(Vector2);
				baseMoveSpeed = 0f;
				buffedMoveSpeedModifier = 0f;
				skillMoveSpeedModifier = 0f;
			}
			base.UpdateMovement(moveVector, baseMoveSpeed, buffedMoveSpeedModifier, skillMoveSpeedModifier);
		}

		public override void InterruptAnimation()
		{
			// Ignored while dead. Clearing the recovery flag keeps a pending recovery callback
			// from raising RecoveryAnimationEnded.
			if (!this.IsDead)
			{
				this.inSkillRecoveryAnimation = false;
				base.PushMessage(BossMorphemeMessage.Interrupt);
			}
		}

		/// <summary>
		/// True from the boss's death animation until it is revived.
		/// </summary>
		private bool isDead;

		private bool IsDead
		{
			get { return isDead; }
		}

		internal override void OnRevive(bool forceRevive = false)
		{
			// forceRevive runs the reset even on a living boss. Interrupt is sent before Idle, and
			// isDead clears only after both messages.
			if (this.IsDead || forceRevive)
			{
				base.PushMessage(BossMorphemeMessage.Interrupt);
				base.PushMessage(BossMorphemeMessage.Idle);
				isDead = false;
			}
		}

		internal override void OnDeath(Vector3 killingBlow, bool useRagdoll)
		{
			// Runs once per life: another OnDeath while dead is ignored until OnRevive clears the
			// flag. Interrupt precedes Dead, and any recovery is dropped.
			if (!this.IsDead)
			{
				this.inSkillRecoveryAnimation = false;
				base.PushMessage(BossMorphemeMessage.Interrupt);
				base.PushMessage(BossMorphemeMessage.Dead);
				isDead = true;
			}
		}

		public void PlayCurrentSkillAnimation(SkillComponent skill)
		{
			// Starting a skill ends any recovery, so that recovery's pending callback will not
			// report. Auto attacks send Attack; every other skill sends Skill.
			this.inSkillRecoveryAnimation = false;
			switch (skill.IsAutoAttack ? 0 : 1)
			{
			case 0:
				base.PushMessage(BossMorphemeMessage.Attack);
				break;
			case 1:
				base.PushMessage(BossMorphemeMessage.Skill);
				break;
			default:
			{
				string[] array = new string[8];
				array[0] = "[PlayCurrentSkillAnimation] Invalid skill index '";
				array[1] = (skill.IsAutoAttack ? 0 : 1).ToString();
				array[2] = "' on skill '";
				int num = 3;
				GameObject owner = skill.SkillOwner;
				array[num] = ((owner != null) ? owner.Name : null);
				array[4] = " ";
				int num2 = 5;
				GameObject owner2 = skill.SkillOwner;
				array[num2] = ((owner2 != null) ? owner2.Path : null);
				array[6] = "'. Defaulting to '";
				array[7] = this.AnimIndexToTagTable[0];
				Log.Info(string.Concat(array));
				base.PushMorpheme(BossMorphemeID.SkillIndex, 0f);
				base.PushMessage(BossMorphemeMessage.Attack);
				break;
			}
			}
		}

		public void StartRecoveryAnimation(SkillComponent skill, bool canMoveWithoutInterrupting)
		{
			// The flag lets the callback tell whether this recovery is still current. If an
			// interrupt, death or new skill clears it first, the event is not raised.
			this.inSkillRecoveryAnimation = true;
			base.PushMessage(BossMorphemeMessage.GoFar);
			base.AnimationEnded += delegate
			{
				if (this.inSkillRecoveryAnimation)
				{
					this.inSkillRecoveryAnimation = false;
					EventHandler<RecoveryAnimationType> handler = this.RecoveryAnimationEnded;
					if (handler != null)
					{
						// canMoveWithoutInterrupting true reports RegainMovement; false reports
						// Complete.
						handler(this, canMoveWithoutInterrupting ? RecoveryAnimationType.RegainMovement : RecoveryAnimationType.Complete);
					}
				}
			};
		}

		protected virtual void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
		{
			string name = e.EventName;
			// Leaves inSkillRecoveryAnimation as it is, so if this arrives during a recovery, the
			// AnimationEnded callback can still raise the event afterwards with the recovery's own
			// type.
			if (name != null && name == "RequestRecovery")
			{
				EventHandler<RecoveryAnimationType> handler = this.RecoveryAnimationEnded;
				if (handler != null)
				{
					handler(this, RecoveryAnimationType.RegainMovement);
				}
			}
		}

		/// <summary>
		/// GetControlParameterID casts these values straight to int, so renumbering a member
		/// changes which network parameter it drives.
		/// </summary>
		[Scriptable]
		public enum BossMorphemeID
		{
			AttackIndex = 0,
			SkillIndex = 1,
			SkillPosX = 2,
			SkillPosY = 3,
			SkillSmash = 4,
			RightAxe = 5,
			SkillMoveSpeedModifier = 6,
			UseLookAt = 7,
			SpawnIndex = 8,
			StanceState = 9,
			LookAtPos = 10
		}

		/// <summary>
		/// Likewise, GetMessageID casts these values straight to int.
		/// </summary>
		public enum BossMorphemeMessage
		{
			Dead = 0,
			Escape = 1,
			Idle = 2,
			Attack = 3,
			Skill = 4,
			Interrupt = 5,
			GoFar = 6,
			GoNear = 7,
			SpawnAnimation1 = 8,
			SpawnAnimation2 = 9
		}
	}
}
