/*
 * Links a character to the choreography controller while this component runs. On start it looks
 * for the controller on its own object, then on the player profile instance, and registers with
 * it; on stop it unregisters. The character's death destroys the component, and the death handler
 * is removed on destroy.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	internal class GuildWarGuardianChoregraphyParticipantComponent : Component, IFastAccess
	{
		public CharacterComponent Character
		{
			get
			{
				return this.character;
			}
			private set
			{
				this.character = value;
			}
		}

		protected override void OnCreate()
		{
			this.Character.Health.DeathEvent += this.CharacterDeathEvent;
		}

		public override void OnStart()
		{
			this.choregraphyController = GameObject.FindComponent<GuildWarGuardianChoregraphyControllerComponent>();
			if (this.choregraphyController == null)
			{
				// If neither lookup finds a controller, the registration call below throws a
				// NullReferenceException.
				this.choregraphyController = PlayerProfileComponent.Instance.GetComponent<GuildWarGuardianChoregraphyControllerComponent>();
			}
			this.choregraphyController.RegisterParticipant(this);
			base.OnStart();
		}

		public override void OnStop()
		{
			this.choregraphyController.UnregisterParticipant(this);
			base.OnStop();
		}

		protected override void OnDestroy()
		{
			this.Character.Health.DeathEvent -= this.CharacterDeathEvent;
		}

		private void CharacterDeathEvent(object sender, DamageReceivedEventArgs e)
		{
			base.Destroy();
		}

		public GuildWarGuardianChoregraphyParticipantComponent()
		{
		}

		private CharacterComponent character;
		private GuildWarGuardianChoregraphyControllerComponent choregraphyController;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;
	}
}
