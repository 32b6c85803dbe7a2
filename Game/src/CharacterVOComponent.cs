using System.Linq;

using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Engine.IPC;
using SkillSystemComponent = Game.SkillManagerComponent;


namespace Game
{
	/// <summary>
	/// The VoComponent, currently handles the spawn, respawn, kill, death, swapping, and skill VOs for characters
	/// To specifiy another VO, make the appropriate changes in the PlayVO function, and add any stop properties that should
	/// stop that VO.
	/// </summary>
	[KeepInHeadlessMode(false)]
	[Component("Character/VO", false)]
	class CharacterVOComponent : Component
	{
		#region Properties

		/// <summary>
		/// These setters write the AllyVOID and EnemyVOID fields, which lets SetVOStrings swap the
		/// two suffixes.
		/// </summary>
		public string AllySuffix { set { this.AllyVOID = value; } }
		public string EnemySuffix { set { this.EnemyVOID = value; } }
		public string DeathVO { set { deathVO = value; } }
		public string FirstSkillVO { set { firstSkillVO = value; } }
		public string SecondSkillVO { set { secondSkillVO = value; } }
		public string ThirdSkillVO { set { thirdSkillVO = value; } }
		public string HurtVO { set { hurtVO = value; } }
		public string SpawnVO { set { spawnVO = value; } }
		public string RespawnVO { set { respawnVO = value; } }
		public string KillTauntVO { set { killTauntVO = value; } }
		public string ThankVO { set { thankVO = value; } }
		public string VictoryVO { set { victoryVO = value; } }

		public float CloseToPlayerDistance { set { closeToPlayerDistance = value; } }

		[TemplateIgnore(true)]
		public bool PlaySpawnVO { set { playSpawnVo = value; } }

		#endregion

		#region Fields
		// ---- Fields used for Vo eventing ---- //

		/* Note: 
			When the field is not set by the template, they will be populated with their default values
			If the fields are set with "", then that particular VO will not play, even if the corresponding event triggers
			On the other hand, if the fields are not set, the default will read "", and not revert back to their "correct" default value.
				In this case, un-setting the field will play the corresponding VO
		 */

		// The suffix to distinguish between the enemy and ally faction VO
		private string AllyVOID;
		/// <summary>
		/// SetBaseVOStrings resets both suffixes every time SetVOStrings runs, so values set
		/// through the suffix properties before OnStart are overwritten.
		/// </summary>
		private string EnemyVOID;

		// The default death VO, and the death VO that is played if the player kills a unit.
		string deathVO = "Death";

		// The 3 skill VOs
		string firstSkillVO = "FirstSkill";
		/// <summary>
		/// Skill VO names are also matched against the skill's effector data Name in
		/// AnySkillStarted. A skill only speaks when the names are equal.
		/// </summary>
		string secondSkillVO = "SecondSkill";
		string thirdSkillVO = "ThirdSkill";

		// The hurt VO, which plays when the character receives damage
		string hurtVO = "Hurt";

		// The VO which plays when the character spawns into the world, before the player has control or before the round has started
		string spawnVO = "Spawn";

		// The Respawn VO, which plays when the player respawns
		string respawnVO = "Respawn";

		// Also known as impress VO, which plays when the character kills another character
		string killTauntVO = "KillTaunt";

		// The thank VO, which plays when a unit commander thanks the player hero for reviving all units
		string thankVO = "ThankYou";

		// The victory VO, which plays when the character's team wins
		string victoryVO = "Victory";

		// The conditional close to player distance variable to play the thank VO
		float closeToPlayerDistance = 10;

		// Whether or not the character's spawn VO should play on spawn.
		bool playSpawnVo = true;

		private CharacterComponent character;

        private string heroFamilyID;
        private int numberOfRevive;

        private MainCharacterManagerComponent mainCharacterManager;

		#endregion

		#region Ixtarex.Engine
        public override void OnStart()
        {
            character = GameObject.GetComponent<CharacterComponent>();
            // The suffixes are resolved before any handler is hooked up, and again at the end of
            // OnStart.
            SetVOStrings();
            /* Register Events */

            character.PropertyChanged += CharacterPropertyChanged;

            // Handle respawn
            this.GameObject.AddComponent<CharacterRevivePassiveAbility>(x => x.OnCharacterRevive += CharacterRevive);

            // For hurt VO
            character.Health.DamageReceivedEvent += CharacterDamageReceived;

            // for Death VO
            character.Health.DeathEvent += CharacterDeathEvent;

            // Counter victim commander VO
            character.DamageDealtEvent += CharacterDamageDealt;

            // Listen for when caster is done using a skill, used for skill VO
            var changeSkillEvent = EventSystem.Msg("OnAnySkillStartedEvent");
            // This is a world-wide event: every skill start from any caster arrives here, and
            // AnySkillStarted filters by caster.
            World.Get<EventWatcher>().RegisterEvent(changeSkillEvent, AnySkillStarted);

            character.OnHeroBaseReached += CharacterVictory;

            // Call everything again, as a Character Swap should be considered as a "new" Vo
            SetVOStrings();

            // Hook up spawn VO
            if (playSpawnVo)
                PlayVO(spawnVO);
        }

		public override void OnStop()
		{
            // Unhook all the event with the same handler reference
            character.PropertyChanged -= CharacterPropertyChanged;
			// Removes each handler added to character events in OnStart, using the same method
			// references.
			character.Health.DamageReceivedEvent -= CharacterDamageReceived;
			character.Health.DeathEvent -= CharacterDeathEvent;
            character.DamageDealtEvent -= CharacterDamageDealt;
            character.OnHeroBaseReached -= CharacterVictory;
        }

		#endregion

		#region Functions
		/// <summary>
		/// Do all the SetVO calls here. Loads the lowest priority VO path first, overwritting it as the higher priority VOs are loaded
		/// </summary>
		private void SetVOStrings()
		{
			// Returns the set template file location of the primary character, should not be changed
			var primaryCharacter = World.Get<MainCharacterManagerComponent>().CharacterFollowed;

			// If it returns NULL, something is wrong, set this gameobject as the primary character - this is just what has happened until now
			if (primaryCharacter == null)
				primaryCharacter = GameObject.GetComponent<CharacterComponent>();

            // Sometimes not all of the VOs are used, for ex, if there is no closeToPlayerVO
			SetBaseVOStrings();

            // Automatically grab unit specific VOs from the localization variables.
            heroFamilyID = string.Format("Character_{0}", character.Family);

			// Determine whether the primary character is enemy or ally to the CharacterVOComponent owner's GameObject
			// and set the suffix as the matching ally or enemy faction
            Log.Assert(primaryCharacter != null);
            Log.Assert(primaryCharacter.GetComponent<CharacterComponent>() != null);

            // When the primary character is on the other faction, the suffixes swap. For example,
            // Ally="Ally", Enemy="Enemy" becomes Ally="Enemy", Enemy="Ally". On the same faction
            // they are left as they are.
            if (primaryCharacter.GetComponent<CharacterComponent>().Faction != character.Faction)
            {
                Log.Debug("Setting EnemyVO");
                // The old ally value is held here because AllySuffix overwrites AllyVOID before
                // EnemySuffix reads it.
                string allyVOID = AllyVOID;
				AllySuffix = EnemyVOID;
				EnemySuffix = allyVOID;
			}
			else
			{
                Log.Debug("Setting AllyVO");
                AllySuffix = AllyVOID;
				EnemySuffix = EnemyVOID;
			}
		}
		

		// VO Template files can include multiple VOs, but only one will be played at a time from any vo
		// Please only specify VOs that are required to trigger in the correct order
		/// <summary>
		/// Play the VO. The VO is not type DataDrivenAction because we want better runtime control over the VO
		/// For example, if a previously playing VO should be overwritten, or should be blocked while another VO is playing (like cinematics)
		/// using data driven actions prevents that
		/// </summary>
		/// <param name="vo">The name of the VO event to play</param>
		private void PlayVO(string vo)
		{

			// A null or empty name switches that VO off: nothing plays and only a log line is
			// written.
			if (!string.IsNullOrEmpty(vo) )
            {
				var eventExecutor = GameObject.GetComponent<VODataDrivenActionsComponent>();

                // Without a VODataDrivenActionsComponent on this GameObject, the VO is only
                // logged.
                if (eventExecutor != null) {
                    Log.Debug($"{this.GameObject} is playing VO {vo}");
                    eventExecutor.PlayVODataDrivenActionEvent(vo);
				}
                else 
                {
                    Log.Debug($"{this.GameObject} is playing VO {vo}, bu has not vo component");
                }
			}
			else 
			{
				Log.Debug($"{this.GameObject} did not play VO {vo}");
			}
		}

        private void CharacterPropertyChanged(Component sender, string propertyName)
        {
            // Only InControl changes matter here. Gaining control plays the spawn VO; losing it
            // plays the victory VO.
            if (propertyName == "InControl")
            {

                if (character.InControl)
                {
                    Log.Debug($"Unit {this.GameObject.ToString()} played spawn VO");
                    PlayVO(spawnVO);
                }
                else
                {
                    Log.Debug($"Unit {this.GameObject.ToString()} played victory VO");
                    PlayVO(victoryVO);
                }
            }
        }

        private void CharacterDamageDealt(object sender, DamageDealtEventArgs e) 
        {
        }
        
		/// <summary>
		/// The character has been revived. Play the Spawn VO
		/// </summary>
        private void CharacterRevive(object sender, System.EventArgs e)
        {
            Log.Debug($"Unit {this.GameObject.ToString()} played spawn VO");
            PlayVO(spawnVO);
        }

        private void CharacterVictory(object sender, System.EventArgs e)
        {
            // Only a FallingBaseReachedEvent sender counts. Victory plays when the reached base
            // belongs to a different faction.
            var baseReachedEvent = sender as FallingBaseReachedEvent;
            if (baseReachedEvent != null)
            {
                if (baseReachedEvent.HeroBase != null && baseReachedEvent.HeroBase.Faction != character.Faction)
                {
                    Log.Debug($"Unit {this.GameObject.ToString()} played victory");
                    PlayVO(victoryVO);
                }
            }
        }

        /// <summary>
        /// React to the DeathEvent - if the personal DeathVO has player and the enemy killed, then play the KillTauntVO
        /// </summary>
        /// <param name="e"></param>
        private void CharacterDeathEvent(object sender, DamageReceivedEventArgs e)
        {      
			// The direct inflictor is preferred; otherwise the damage deal's attacker is used.
			GameObject attacker = e.Inflictor;
			if(attacker == null)
			{
				attacker = e.Skill?.SkillOwner;
			}

			// The faction check uses what GetMasterSlavePlayer returns for the killer. If that is
			// null, no death VO plays at all.
			GameObject owner =  OwnershipUtils.GetMasterSlavePlayer(attacker);
			if(owner != null)
			{
				// A killer owner on another faction plays the kill taunt. The same faction plays
				// the default death VO.
				if (owner.GetTemplateGameObject().GetComponent<CharacterComponent>().Faction != this.character.Faction)
				{
					// the owner of the killing unit is in a different faction than this gameobject.
                    Log.Debug($"Unit {this.GameObject.ToString()} played player kill death VO");
                    PlayVO(killTauntVO);
				}
				else
				{
                    Log.Debug($"Unit {this.GameObject.ToString()} played default death VO");
                    PlayVO(deathVO);
				}
			}
        }

        /// <summary>
        /// React damage received
        /// Currently there are no HRT specific hurt VOs
        /// </summary>
        private void CharacterDamageReceived(System.Object sender, DamageReceivedEventArgs e)
        {
            Log.Debug($"Unit {this.GameObject.ToString()} played hurt VO");
            
            var char_component = this.GameObject.GetComponent<CharacterComponent>();
            var skill_component = this.GameObject.GetComponent<SkillSystemComponent>();

            // Check if the character is dead or not
            if (!char_component.StateMachine.CanMove)
                Log.Debug("Avoided playing " + hurtVO + " because character can't move ");

            // Check readiness of skills
            else if (skill_component.IsAnySkillReady())
                Log.Debug("Avoided playing " + hurtVO + " because a skill is ready ");

            else
            {
                // Reached only when the state machine allows movement and no skill is ready.
                PlayVO(hurtVO);
            }
        }

        /// <summary>
        /// React to skills being used. AnySkillStarted dry check whether the source of the event corresponds to one of the 3 skills of the
        /// CharacterVOComponent's GameObject
        /// </summary>
        /// <param name="sender">The source of the event, the skill that started</param>
        /// <param name="e"></param>
        private void AnySkillStarted(object sender, SkillComponent e)
        {
            Log.Debug("skill started {0}", e.SkillOwner.ToString());

            // Reference comparison: skills cast by any other GameObject are ignored.
            if(e.SkillOwner != this.GameObject)
            {
                Log.Debug("no skill match");
                return;
            }

            // Sometimes this is null
            var data = e.CurrentEffectorData;

			if (data != null)
			{
				// These are ordinal, case-sensitive comparisons, checked in order. If two VO names
				// are equal, only the first one's VO plays.
				if (string.Equals(data.SkillID, firstSkillVO))
				{
                    Log.Debug($"Unit {this.GameObject.ToString()} played first skill VO");
                    PlayVO(firstSkillVO);
				}
				else if (string.Equals(data.SkillID, secondSkillVO))
				{
                    Log.Debug($"Unit {this.GameObject.ToString()} played second skill VO");
                    PlayVO(secondSkillVO);
				}
				else if (string.Equals(data.SkillID, thirdSkillVO))
				{
                    Log.Debug($"Unit {this.GameObject.ToString()} played third skill VO");
                    PlayVO(thirdSkillVO);
				}
			} else 
            {
                Log.Debug("no data match");
            }
        }

		/// <summary>
		/// Sets the ally and enemy VO ids to their defaults
		/// </summary>
        private void SetBaseVOStrings()
        {
            // Restores the default suffixes before SetVOStrings decides whether to swap them.
            AllyVOID = "Ally";
            EnemyVOID = "Enemy";
        }
	#endregion
    }
}
