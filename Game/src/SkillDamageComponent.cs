using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Linq;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	#region SkillDamageComponent.cs

	[Scriptable]
	[Component("Skills/Damage", false)]
	class SkillDamageComponent : SkillBaseEquationComponent
	{
		#region attributes
		
		bool main = false;
		
		Damage.Type damageType;

		float critRateElementalAdvantage = 0.0f;
		float critRateBonus = 0.0f;
		
		bool ignoreShield = false;

		bool ignoreInvulnerability = false;

		bool considerBlind = true;
		
		bool ignoreEndure = false;

		float forcedDamage = -1;

		bool forceElementalRelation;
		ElementalRelation forcedElementalRelation;

		GameDatabase.EquationAndMultipliers? damageEquation;
		string damageEquationID;

		float killingBlowAmplitude = 1;
		bool killingBlowImplosion = false;
		Angle killingBlowAngle = Angle.Zero;

		float _knockbackDistance;
		SkillMovementComponent knockbackMovement;

		float shakeAmplitude;

		bool shakeRandomize;

		float damageMultiplier;

		#endregion
		
		#region attributes getter/setter
		
		/// <summary>
		/// These properties are write-only, so templates and scripts can set them but only this
		/// class reads the values back.
		/// </summary>
		public bool IsMainDamage { set { main = value; } }
		public Damage.Type DamageType { set { damageType = value; } }
		public float CritRateElementalAdvantage { set { critRateElementalAdvantage = value; } }
		public float CritRateBonus { set { critRateBonus = value; } }
		public bool IgnoreShield { set { ignoreShield = value; } }
		public bool IgnoreInvulnerability { set { ignoreInvulnerability = value; } }
		public bool ConsiderBlind { set { considerBlind = value; } }
		public bool IgnoreEndure { set { ignoreEndure = value; } }
		public float DamageAmount { set { forcedDamage = value; } }
		public bool ForceElementalRelation { set { forceElementalRelation = value; } }
		/// <summary>
		/// VisibleIf names ForceElementalRelation, so the forced relation is only offered in the
		/// editor while that flag is set.
		/// </summary>
		[VisibleIf("ForceElementalRelation")]
		public ElementalRelation ForcedElementalRelation { set { forcedElementalRelation = value; } }
		[ChoiceAttribute("EquationID_Values")]
		public string DamageEquationID { get { return damageEquationID; } set { damageEquationID = value; } }
		public float KillingBlowAmplitude { set { killingBlowAmplitude = value; } }
		/// <summary>
		/// The skill's target is damaged as soon as the component starts.
		/// </summary>
		public bool AutoStart { get; set; }
		/// <summary>
		/// Dodges and misses are shown over the target (AddDodgeText).
		/// </summary>
		public bool EnableSkillFeedback { get; set; }
		/// <summary>
		/// The damage waits for the skill's animation (its knockback movement starts held).
		/// </summary>
		public bool ReadyToDamageTargetOnSkillAnimation { get; set; }

		[VisibleIf("NotImplosionImpulse")]
		public Angle KillingBlowAngle { set { killingBlowAngle = value; } }
		public bool ImplosionImpulse { set { killingBlowImplosion = value; } }
		/// <summary>
		/// Exists only for the VisibleIf on KillingBlowAngle, which looks it up by name. Renaming
		/// it breaks that link. The angle is hidden whenever the killing blow implodes.
		/// </summary>
		bool NotImplosionImpulse { get { return !killingBlowImplosion; } }

		/// <summary>
		/// The knockback setters write straight into knockbackMovement rather than a field, so
		/// CreateKnockbackMovementComponent must already have run when they are assigned.
		/// </summary>
		[System.ComponentModel.Category("Damage Knockback")]
		public float KnockbackDistance { set { knockbackMovement.MoveAwayFromDistance = value; } }
		
		[System.ComponentModel.Category("Damage Knockback")]
		public float KnockbackSpeed { set { knockbackMovement.MovementSpeed = value; } }
		
		/// <summary>
		/// The rig shake settings are forwarded to controller and not stored on this component.
		/// </summary>
		[System.ComponentModel.Category("Rig Shake")]
		public Vector2 Amplitude { set { controller.Amplitude = value; } }
		
		[System.ComponentModel.Category("Rig Shake")]
		public Vector2 Frequency { set { controller.Frequency = value; } }
		
		[System.ComponentModel.Category("Rig Shake")]
		public Time Duration { set { controller.Duration = value; } }
		
		[System.ComponentModel.Category("Rig Shake")]
		public bool RandomizeAmplitude { set { controller.RandomizeAmplitude = value; } }

		/// <summary>
		/// The rig shake settings the damage carries (amplitude, frequency, duration, randomness).
		/// </summary>
		class RigShakeController
		{
			public Vector2 Amplitude { get; set; }
			public Vector2 Frequency { get; set; }
			public Time Duration { get; set; }
			public bool RandomizeAmplitude { get; set; }
		}

		RigShakeController controller = new RigShakeController();
		
		#endregion
		
		#region component methods

		public override void OnStart() {

			base.OnStart();

			gameplay = World.Root.GetComponent<GameplayComponent>(true);
			hudHealthBars = World.Root.GetComponent<HudHealthBarsComponent>(true);

			// Damage is only applied automatically when AutoStart is on and a Skill is attached.
			// Otherwise a script has to call one of the Apply methods.
			if(AutoStart && Skill != null)
				DamageSkillTarget();
		}
		#endregion

		#region Custom methods

		#region optimize performance generated text

		[Remote(RemoteAttribute.Permission.Client,
				RemoteAttribute.Permission.Server,
				true,
				false)]
		public void AddDodgeText(GameObject affectedObject, StatsComponent attackerStats, StatsComponent defenderStats) {
			// Without an owner there is nobody to attach the feedback text to.
			if (SkillOwner == null) return;
			// The name comes from ContentIDs[0], so an empty list shows no text or burst at all.
			if(EnableSkillFeedback && !string.IsNullOrEmpty(defenderStats.GetComponent<CharacterComponent>()?.HeroID)) {
				string characterName = gameDatabase.GetCharacterName(defenderStats.GetComponent<CharacterComponent>().HeroID);
				
				Stats attackerEffectiveStats = attackerStats.CalculatedStats[(int)CalculatedStatLevel.Combat];
				Stats defenderEffectiveStats = defenderStats.CalculatedStats[(int)CalculatedStatLevel.Combat];
				
				string idTag = null;
				
				// Precision not above the defender's dodge counts as a dodge. Anything else is
				// shown as a miss.
				if(attackerEffectiveStats.Accuracy <= defenderEffectiveStats.Evasion)
					idTag = World.Localization.Get("COMBAT_DODGE", new Dictionary<string, object> { { "0", characterName } });
				else {
					
					// For non-player attackers, an owner with an odd Seed shows no miss text. The
					// same seed always gives the same result, so a given character either always
					// or never shows it.
					if ((attackerStats.GetComponent<CharacterComponent>()?.IsPlayer ?? false) == false && SkillOwner.GetComponent<CharacterComponent>(false).Seed % 2 == 1) {
						return;
					}
					
					idTag = World.Localization.Get("COMBAT_MISS", new Dictionary<string, object> { { "0", characterName } });
					
					if(affectedObject == World.Root.GetComponentsInChildren<PlayerComponent>(true).FirstOrDefault(p => p.IsLocalPlayer)?.CharacterObject)
						Log.Debug("Miss by " + characterName +" vs Session Hero", "Dodge");
					else
						Log.Debug("Miss by " + characterName, "Dodge");
				}
				
				// The text is pushed along the attacker's last hit direction.
				Vector3 hitDirection = affectedObject.WorldPosition - SkillOwner.WorldPosition;
				hudHealthBars?.AddCombatText(SkillOwner, affectedObject, new CombatText { Type = CombatTextType.None, Text = idTag,
				                                             Direction = new Vector2(hitDirection.X, hitDirection.Z) });
				gameplay.SpawnBurstEffect(affectedObject.WorldPosition, "BLOCKED", Vector3.Zero);
			}
		}
		#endregion



		/// <summary>
		/// Will make the SkillComponent apply its damage step on the list of affected objects
		/// </summary>
		/// <param name="affectedObjects">The list of objects the damage should affect</param>
		[Scriptable]
		public void ApplyDamageEffectOnAffectedObjects(List<GameObject> affectedObjects, Vector3? sourcePosition = null)
		{
			// These wrappers only expose the base behaviour to scripts under damage names.
			base.ApplyEffectOnAffectedObjects(affectedObjects, sourcePosition);
		}

		/// <summary>
		/// Will make the SkillComponent apply its damage step on the specified object
		/// </summary>
		/// <param name="affectedObject">The object that the damage should be applied to</param>
		[Scriptable]
		public void ApplyDamageEffectOnObject(GameObject affectedObject, Vector3? sourcePosition = null)
		{
			base.ApplyEffectOnObject(affectedObject, sourcePosition);
		}

		/// <summary>
		/// Sets the multiplier for the next damage
		/// </summary>
		/// <param name="multiplier">Value of the next multiplier</param>
		/// <summary>
		/// Damages the target the skill last picked.
		/// </summary>
		[Scriptable]
		public void DamageSkillTarget()
		{
			ApplyEffectOnObject(Skill?.targetCharacter?.GameObject);
		}

		[Scriptable]
		public void MultiplyNextDamage(float multiplier)
		{
			// Overwrites the previous multiplier rather than combining with it, so only the last
			// call counts.
			damageMultiplier = multiplier;
		}

		#region damage equation context

		/// <summary>
		/// Adds the crit flag and elemental scaling to the shared equation context.
		/// </summary>
		class DamageEquationContext : SkillEquationContext<SkillDamageComponent>
		{
			public bool Crit;
			public float ElementalScaling;
		}

		/// <summary>
		/// The damage for the object: the forced amount, else the damage equation for the owner and
		/// the object, times the skill's damage multiplier and the next-damage one (used once); then
		/// the object's health takes it, from the source position (the owner's by default).
		/// </summary>
		protected override void ApplyEffect(GameObject affectedObject, Vector3? sourcePosition)
		{
			HealthComponent health = affectedObject.GetComponent<HealthComponent>(true);
			if (health == null)
				return;

			DamageEquationContext context = new DamageEquationContext { Attacker = SkillOwner, Defender = affectedObject, EquationOwner = this };
			float amount = forcedDamage >= 0f ? forcedDamage : EvaluateCombatEquation(damageEquation, context);
			if (Skill != null)
				amount *= Skill.DamageMultiplier;
			if (damageMultiplier > 0f)
			{
				amount *= damageMultiplier;
				damageMultiplier = 0f;
			}

			Vector3 source = sourcePosition ?? (SkillOwner != null ? SkillOwner.WorldPosition : GameObject.WorldPosition);
			Vector3 direction = affectedObject.WorldPosition - source;
			direction = direction.Length > 0f ? direction.Normalized : Vector3.Front;
			Vector3 killingBlow = (killingBlowImplosion ? -direction : direction) * killingBlowAmplitude;
			ElementalRelation relation = forceElementalRelation ? forcedElementalRelation : ElementalRelation.Neutral;

			OnReadyToDamageTarget?.Invoke(this, new ReadyToDamageTargetEventArgs { SkillDamage = this, DamageType = damageType, Skill = GameObject, Target = affectedObject, IsCriticalHit = context.Crit });
			health.ApplyDamage(new Damage(SkillOwner, Skill, this, amount, damageType, source, direction, killingBlow, relation, context.Crit));
		}

		#endregion

		#region ReadyToDamageTarget event

		public event EventHandler<ReadyToDamageTargetEventArgs> OnReadyToDamageTarget;

		public class ReadyToDamageTargetEventArgs : SkillEventArgs
		{
			SkillDamageComponent skillDamage;
			Damage.Type damageType;
			GameObject skill;
			GameObject target;
			bool criticalHit;

			public SkillDamageComponent SkillDamage { get { return skillDamage; } set { skillDamage = value; } }
			public Damage.Type DamageType { get { return damageType; } set { damageType = value; } }
			public GameObject Skill { get { return skill; } set { skill = value; } }
			public GameObject Target { get { return target; } set { target = value; } }
			public bool IsCriticalHit { get { return criticalHit; } set { criticalHit = value; } }
		}

		ElementalScalerComponent elementalScaler;
		HudHealthBarsComponent hudHealthBars;
		GameplayComponent gameplay;

		enum HitType {
			Glancing,
			Crit,
			Crush,
			Normal
		}

		/// <summary>
		/// An empty ID and an ID with no equation both fall back to "Combat". Only the unknown-ID
		/// case is logged.
		/// </summary>
		protected override void InitCombatEquation() {
			string equationId = damageEquationID;

			// Will this damage use a custom equation?
			if(string.IsNullOrEmpty(equationId)) {
				equationId = "Combat";
				damageEquation = gameDatabase.GetEquationAndMultipliers(equationId);
			}
			else {
				damageEquation = gameDatabase.GetEquationAndMultipliers(equationId);

				if(damageEquation == null || damageEquation.Value.Equation == null) {
					Log.Info("Damage equation id not found: " + equationId);
					equationId = "Combat";
					damageEquation = gameDatabase.GetEquationAndMultipliers(equationId);
				}
			}
		}

		#endregion

		void CreateKnockbackMovementComponent() {
			// If there is no owner, no movement component is created and knockbackMovement keeps
			// its previous value.
			GameObject skillOwner = SkillOwner;

			if (skillOwner != null) {
				// The movement is created on the skill owner, not on this object.
				knockbackMovement = SkillOwner.AddComponent<SkillMovementComponent>();
				
				/*
				 * If the damage component has to wait for a skill animation before beeing casted (see ReadyToDamageTargetSkillAnimation)
				 * Previously, the component would wait to cast it but the move/rotate would start instantly. With this trick, the component will wait to cast*/
				if (ReadyToDamageTargetOnSkillAnimation)
					knockbackMovement.StaticStart();

				// Each knockback component removes itself once its effect has finished.
				knockbackMovement.DestroyWhenTheEffectIsComplete = true;
			}
		}
		#endregion
	}
	#endregion
}
