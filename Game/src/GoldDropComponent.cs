/*
 * Plays a two-stage gold pickup. On start the drop object, which is the first child, moves to this
 * component's position and plays "DroppingMoving". The homing object, which is the drop object's
 * first child, is hidden at opacity 0 and given a collider and a pickable item holding the gold.
 * When the drop clip ends, the homing animator plays "ToDropped". Opacity changes on the drop
 * animator then schedule either homing toward the player after the idle time or an
 * idle-then-ending sequence. While homing, OnUpdate pulls the homing object toward the followed
 * character's torso. WhenCollected fires when the pickup is collected.
 */
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using System.Linq;

namespace Game
{
	[Component("Gameplay/Gold Drop")]
	class GoldDropComponent : Component,IFastAccess
	{
		private GameObject dropObject;  // Object that leaves the chest and falls to the floor, this object is synchronised with an animation (idle, leaving chest, dropping )
		private VfxAnimatorComponent dropObjectVFXAnimator;

		private GameObject homingObject; // Object that after the dropObject falls to the floor this object will move to the player.  This object may be an invisible SFX Emitter with a VFX that follows it. (An effect such as "life force damage" - a gold coin following airborne toward you but without falling, is preferred)
		private VfxAnimatorComponent homingObjectVfxAnimator;
		private float homingSpeed;

		private float idleDuration;
		private float impulseDamping;
		private string dropSFX;
		private string collectSFX;
		private string hudMessage;
		/// <summary>
		/// Invoked through TriggerWhenCollected, which the pickable item calls on collection.
		/// </summary>
		public System.Action WhenCollected;
		private int numberOfGold;

		private MainCharacterManagerComponent mainCharacterManager;
		private HudHealthBarsComponent hudHealthBars;

		private enum State
		{
			DroppingMoving,
			DroppingIdle,
			Idle,
			HomingToPlayer,
			Ending
		}

		private State currentState;
		private CharacterComponent playerCharacter;
		private GameObject playerChestImpactBone;

		public GameObject DropObject { set => dropObject = value;}
		public Time IdleDuration { set => idleDuration = value; }
		public GameObject HomingObject { set => homingObject = value; }
		public float HomingSpeed { set => homingSpeed = value; }

		[TemplateIgnore(true)]
		[System.ComponentModel.Browsable(false)]
		public float ImpulseAmplitude { set { } }
		public float ImpulseDamping { set => impulseDamping = value; }
		[Sound]
		public string DropSFX { set => dropSFX = value; }
		[Sound]
		public string CollectSFX { set => collectSFX = value; }

		public string HUDMessage { set => hudMessage = value; }
		public int NumberOfGold { set => numberOfGold = value; }

		protected override void OnCreate()
		{
			// Uses the setters so that a missing child leaves both objects null instead of
			// throwing, and OnStart then does nothing.
			DropObject = GameObject.Children.FirstOrDefault();
			HomingObject = dropObject != null ? dropObject.Children.FirstOrDefault() : null;
		}


		public override void OnStart()
		{
			if (dropObject == null || homingObject == null) return;

			// Set dropObject: start animation, load audio, etc:
			dropObjectVFXAnimator = dropObject.GetComponent<VfxAnimatorComponent>(true);
			// Returning here leaves the homing object without collider or pickup, so this drop can
			// never be collected.
			if(dropObjectVFXAnimator == null) return;

			dropObjectVFXAnimator.Animator.EventHandlers += DropObjectEventHandler;
			dropObjectVFXAnimator.PropertyChanged += DropObjectVFXAnimatorPropertyChanged;
			dropObject.WorldPosition = GameObject.WorldPosition;
			dropObjectVFXAnimator.Play("DroppingMoving");

			// Set homingObject: add Collider, trigger: 
			homingObjectVfxAnimator = homingObject.GetComponent<VfxAnimatorComponent>(true);
			homingObjectVfxAnimator.Opacity = 0;

			homingObject.AddComponent(new CapsuleColliderComponent());
			var itemPickable = new ItemPickableComponent();
			itemPickable.AddGold(numberOfGold);
			itemPickable.WhenCollected += TriggerWhenCollected;
			homingObject.AddComponent(itemPickable);

			mainCharacterManager = MainCharacterManagerComponent.Instance;
			playerCharacter = mainCharacterManager.CharacterFollowed;
			mainCharacterManager.CharacterChangedEvent += PlayerCharacterChanged;
			hudHealthBars = World.Root.GetComponent<HudHealthBarsComponent>(true);
			// With no followed character now, rotation and target bone stay unset, and OnUpdate
			// waits until PlayerCharacterChanged supplies one.
			if (playerCharacter != null)
			{
				homingObject.LocalRotation = playerCharacter.GameObject.LocalRotation;
				// Falls back to the character's root GameObject when it has no torso bone.
				playerChestImpactBone = mainCharacterManager.CharacterFollowed.TorsoBone ?? mainCharacterManager.CharacterFollowed.GameObject;
			}
		}

		public override void OnUpdate()
		{
			if (playerCharacter == null) return;

			// Moves a fraction of the remaining distance each frame, deltaTime times homingSpeed:
			// at 0.02 seconds and speed 5, that is 10 percent.
			if (currentState == State.HomingToPlayer)
				homingObject.LocalPosition = Vector3.Lerp(homingObject.LocalPosition, playerChestImpactBone.WorldPosition, World.DeltaTime*homingSpeed);
		}

		public override void OnStop()
		{
			dropObject = null;
			homingObject = null;
			if (dropObjectVFXAnimator != null)
				dropObjectVFXAnimator.Animator.EventHandlers -= DropObjectEventHandler;
			if (mainCharacterManager != null)
				mainCharacterManager.CharacterChangedEvent -= PlayerCharacterChanged;
		}

		private void DropObjectVFXAnimatorPropertyChanged(Component sender, string propertyName)
		{
			if(propertyName == "Opacity")
			{
				VfxAnimatorComponent vfxAnimator = sender as VfxAnimatorComponent;
				if(vfxAnimator != null)
				{
					// Only reacts while the homing object is still fully transparent.
					if(Ixtarex.Engine.Math.Approximately(homingObjectVfxAnimator.Opacity, 0))
					{
						if(vfxAnimator.Opacity > 0)
						{
							//Action to wait for the end of the idle:
							Actions.Action wiatForEndOfIdleDuration = new Actions.Action();
							wiatForEndOfIdleDuration.Add(new WaitForSecondsSequenceElement(new Time(new Time(idleDuration)))); 
							// Names the field as a string, so it must be kept in step if
							// currentState is renamed.
							wiatForEndOfIdleDuration.Add(new ChangePropertySequenceElement(this, "currentState", State.HomingToPlayer));
							Actions.Executor.Execute(wiatForEndOfIdleDuration, ActionExecutionMode.AutostopWithParent);
						}
						else
						{
							// Opacity has dropped to zero or below, so the drop sound plays at the
							// homing object's position.
							VoxManager.PlaySound(dropSFX, homingObject.WorldPosition);

							currentState = State.Idle;

							//Action to clean up and TriggerWhenCollected:
							Actions.Action action = new Actions.Action();
							action.Add(new WaitForSecondsSequenceElement(new Time(idleDuration)));
							action.Add(new ChangePropertySequenceElement(this, "currentState", State.Ending));
							Actions.Executor.Execute(action, ActionExecutionMode.Autostop);
						}
					}
				}
			}
		}

		private void DropObjectEventHandler(object sender, AnimatorEventArgs e)
		{
			// Only the first clip end while still DroppingMoving counts; any later clip end is
			// ignored once the state has moved on.
			if(e.Name == AnimatorEventArgs.ClipEnd && currentState == State.DroppingMoving)
			{
				currentState = State.DroppingIdle;
				homingObjectVfxAnimator.Play("ToDropped");
			}
		}

		private void PlayerCharacterChanged(object sender, MainCharacterChangedEventArgs e)
		{
			playerCharacter = e.CharacterFollowed;
			// Applies the same torso-or-root fallback as OnStart, and clears the target when no
			// character is followed.
			playerChestImpactBone = playerCharacter != null ? (playerCharacter.TorsoBone ?? playerCharacter.GameObject) : null;
		}

		private void TriggerWhenCollected()
		{
			if(WhenCollected != null)
			{
				WhenCollected();
			}
		}
	}
}
