using Game.Character;
using Game.Util;
using Ixtarex.Engine;
using Ixtarex.Util;
using System;

namespace Game
{
	/// <summary>
	/// A component that switches off the Morpheme system of a character when they are not showing on screen
	/// </summary>
	internal class MorphemeCullerComponent : Component, IRecyclableCharacterComponent
	{
		CharacterComponent character;
		MorphemeComponent morphemeSystem;

		bool needMorphemeBoneTransforms;
		bool needMorphemeUpdate;

		/// <summary>
		/// Set when the Morpheme system reports a registration change; cleared once
		/// UpdateMorphemeState has applied a new request.
		/// </summary>
		bool morphemeRegistrationNeedChanged;

		ApplicationRole applicationRole;

		/// <summary>
		/// Register the events we need to know about changes so we can either turn off the Morpheme system or turn it back on
		/// </summary>
		public override void OnStart()
		{
			character = GameObject.GetComponent<CharacterComponent>();
			morphemeSystem = GameObject.GetComponent<MorphemeComponent>();

			// Every component is watched, though only the character's visibility changes act; OnStop
			// removes the handler from the same list.
			foreach (Component c in character.GameObject.Components)
				c.PropertyChanged += CharacterPropertyChanged;

			morphemeSystem.MorphemeRegisteredEvent += MorphemeCanBeCulledChanged;

			GameObject.GetComponent<CharacterAnimatorComponent>().NeedTransformDataChanged += BoneTransformsNowStable;
			morphemeSystem.MorphemeSetBoneTransformsFinishedEvent += BoneTransformsNowStable;

			character.Health.DeathEvent += CharacterDeath;
			character.StateMachine.CurrentStateChanged += CurrentCharacterStateChanged;

			SkillManagerComponent skillComponents = character.SkillManager;
			skillComponents.CurrentlyApplyingSkillChanged += CurrentlyApplyingSkillChanged;

			RegisterCustomEvents();

			// A forced first evaluation so the registration matches the initial needs.
			UpdateMorphemeState(true);
		}

		/// <summary>
		/// Unregister everything - this component is finished with what it does
		/// </summary>
		public override void OnStop()
		{
			foreach (Component c in character.GameObject.Components)
				c.PropertyChanged -= CharacterPropertyChanged;

			morphemeSystem.MorphemeRegisteredEvent -= MorphemeCanBeCulledChanged;

			GameObject.GetComponent<CharacterAnimatorComponent>().NeedTransformDataChanged -= BoneTransformsNowStable;
			morphemeSystem.MorphemeSetBoneTransformsFinishedEvent -= BoneTransformsNowStable;

			character.Health.DeathEvent -= CharacterDeath;
			character.StateMachine.CurrentStateChanged -= CurrentCharacterStateChanged;
		}

		/// <summary>
		/// Update the Morpheme state of the system given the current status of the variables used by this class. When fields have changed this method will refresh the registration of the Morpheme system
		/// </summary>
		/// <param name="forceRegistrationUpdate">force the Morpheme system to refresh its registration with the MorphemeEngine object - used when the behaviour definition has been forcibly changed</param>
		void UpdateMorphemeState(bool forceRegistrationUpdate, bool forceDisable = false)
		{
			//there is no need to update the morpheme system when its registration already matches what is needed
			if (morphemeSystem.IsRegistered == (needMorphemeBoneTransforms || needMorphemeUpdate))
				return;

			//change the asked-to-rregister state to the correct value based on the needs of the transform system, and update the MorphemeEngine object
			if (forceDisable ? false : (needMorphemeBoneTransforms || needMorphemeUpdate)) morphemeSystem.RegisterMorpheme(); else morphemeSystem.UnregisterMorpheme();

			//we are no longer waiting for a response from the MorphemeEngine
			morphemeRegistrationNeedChanged = false;

			//the skin weights will not be recalculated if we ask to be deregistered from Morpheme. We hide this in a create meta-event to give the system a chance to go back to the bind pose
			if (morphemeSystem.IsRegistered == false)
				morphemeSystem.MorphemeUpdateEndEvent += MorphemeUpdateEnd;
			else
			{
				// Staying registered cancels any pending deregistration callback; a forced update
				// then rechecks registration at once.
				morphemeSystem.MorphemeUpdateEndEvent -= MorphemeUpdateEnd;
				//remove the lingering flags from the meta-event callbacks
				if (forceRegistrationUpdate)
					UpdateMorphemeRegistration();
			}
		}

		/// <summary>
		/// Start studying the update cycle to keep a handle on whether the Morpheme system should be running or not
		/// </summary>
		void MorphemeUpdateEnd(object sender, EventArgs e)
		{
			// One-shot: the handler removes itself so it runs for a single update end.
			morphemeSystem.MorphemeUpdateEndEvent -= MorphemeUpdateEnd;
			UpdateMorphemeRegistration();
		}

		/// <summary>
		/// Determine if the Morpheme system should be registered or not based on the flags describing what the animator wants and what we last got a response for
		/// </summary>
		void UpdateMorphemeRegistration()
		{
			// Acts only after the Morpheme system has reported a registration change.
			if (!morphemeRegistrationNeedChanged)
				return;

			//deregister Morpheme but hide it in the register for changes events!
			if (needMorphemeBoneTransforms == false && needMorphemeUpdate == false)
			{
				// Deregistration waits for the next update start instead of happening here.
				morphemeSystem.MorphemeUpdateBeginEvent += StartMorphemeUpdate;
			}
			else  //register Morpheme again in response to a request from the animation component, so that we can update the bone transforms as needed
			{
				// The needs are cleared before the forced state update below.
				morphemeSystem.MorphemeUpdateBeginEvent -= StartMorphemeUpdate;

				needMorphemeUpdate = false;
				needMorphemeBoneTransforms = false;

				UpdateMorphemeState(true);
			}
		}

		/// <summary>
		/// When the last bone update has been completed this callback can notify the system of the new need and trigger an update cycle
		/// </summary>
		void StartMorphemeUpdate(object sender, EventArgs e)
		{
			// Also one-shot; it requests one more frame update before the need flags are cleared.
			morphemeSystem.MorphemeUpdateBeginEvent -= StartMorphemeUpdate;
            morphemeSystem.UpdateBoneTransforms = true;

			needMorphemeUpdate = false;
			needMorphemeBoneTransforms = false;

			UpdateMorphemeRegistration();
		}

		/// <summary>
		/// When a point of interest to culling has changed the character state, update the morpheme registration
		/// </summary>
		void CharacterPropertyChanged(Component sender, string propertyName)
		{
			// Property changes from any other component are ignored.
			if (!(sender is CharacterComponent) || propertyName != "Visible")
				return;

			UpdateMorphemeState(false);
		}

		/// <summary>
		/// When a point of interest to culling has changed the character state, update the morpheme registration
		/// </summary>
		void CurrentlyApplyingSkillChanged(SkillComponent previous, SkillComponent current)
		{
			UpdateMorphemeState(false);
		}

		/// <summary>
		/// When a point of interest to culling has changed the character state, update the morpheme registration
		/// </summary>
		void CurrentCharacterStateChanged(Game.Character.CharacterState oldState, Game.Character.CharacterState newState)
		{
			UpdateMorphemeState(false);
		}

		/// <summary>
		/// When the character dies, mark the meters as not being important and then start the update cycle to a bind pose to
		/// </summary>
		void CharacterDeath(object sender, DamageReceivedEventArgs e)
		{
			//this object is about to be recycled, so we want to make sure that it stops talking to Morpheme until it is revived
			needMorphemeUpdate = false;
			needMorphemeBoneTransforms = false;

			// forceDisable turns registration off whatever the need flags say.
			UpdateMorphemeState(true, true);

			//turn off the animator component so that it stops asking for updates!
			GameObject.GetComponent<CharacterAnimatorComponent>().AskNeedTransformDataChanged = false;
			// The animator flags are cleared after the forced disable so its own requests stop
			// too.
			GameObject.GetComponent<CharacterAnimatorComponent>().NeedToUpdateBoneTransforms = false;
		}

		/// <summary>
		/// When a point of interest to culling has changed the character state, update the morpheme registration
		/// </summary>
		void MorphemeCanBeCulledChanged(object sender, EventArgs e)
		{
			// The flag is set first, because UpdateMorphemeRegistration returns early without it.
			morphemeRegistrationNeedChanged = true;
			UpdateMorphemeRegistration();
		}

		/// <summary>
		/// This event triggers when something in the animation component changes which would cause the Morpheme system to thrash skins that might otherwise be disabled due to culling
		/// </summary>
		void BoneTransformsNowStable(object sender, EventArgs e)
		{
			UpdateMorphemeState(false);
		}

		/// <summary>
		/// The animation system prefers to let us know if the state of registration has changed becuase it keeps its own record of what it has asked for from Morpheme. This method passes that information along
		/// </summary>
		void CharacterAnimatorStatusChanged(object sender, EventArgs e)
		{
			needMorphemeUpdate = character.GameObject.GetComponent<CharacterAnimatorComponent>().NeedToUpdateBoneTransforms;
			needMorphemeBoneTransforms = character.GameObject.GetComponent<CharacterAnimatorComponent>().WillNeedTransformDataChanged;

			UpdateMorphemeState(false);
		}

		/// <summary>
		/// Listens to the animator's own record of what it needs from Morpheme.
		/// </summary>
		void RegisterCustomEvents()
		{
			GameObject.GetComponent<CharacterAnimatorComponent>().NeedTransformDataChanged += CharacterAnimatorStatusChanged;
		}

		/// <summary>
		/// This operation is a do  nothing unless this class is the best match. In that event this operation configures the MorphemeCullerComponent 
		/// </summary>
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
		public void FinishInitialize()
		{
			//on startup, regardless of whether the system is actually going to start, simulate a state change to Idle to turn off the system.
			CurrentCharacterStateChanged(null, character.StateMachine.GetState());

		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
		public void Cleanup()
		{
		}
	}
}
