/*
 * Keeps a character's current health against a maximum taken from its combat Health stat,
 * refreshed whenever the stats change between OnStart and OnStop. Damage flows through ApplyDamage
 * in stages: first damage modifiers, then the multiplier or override, then about-to-take-damage
 * listeners that may cancel or replace the hit. Only after that is health lowered and the
 * HealthChanged, DamageReceived and Death events raised. Heal and Kill follow the same pattern of
 * recording the previous value, updating amount and raising events, while the HealthRatio and
 * Amount setters change health without any event.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;

using Game.Util;

using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Game
{
	[Scriptable]
	[Component("Character/Health", false)]
	public class HealthComponent : Ixtarex.Engine.Component, IRecyclableCharacterComponent, IFastAccess
	{
		/// <summary>
		/// Takes the Damage by reference so a modifier can either edit the object or hand back a
		/// different one; ApplyDamage counts any drop in Amount as soaked by shield.
		/// </summary>
		public delegate void DamageModifierDelegate(ref Damage damage);

		#region HealthComponent
		[TemplateIgnore(true)]
		public float HealthRatio { [MethodImpl(MethodImplOptions.NoInlining)] get { return _max > 0f ? amount / _max : 0f; } [MethodImpl(MethodImplOptions.NoInlining)] set { amount = value * _max; } }
		public float Max { [MethodImpl(MethodImplOptions.NoInlining)] get { return _max; } [MethodImpl(MethodImplOptions.NoInlining)] set { _max = value; } }

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
		public void BroadcastMaxHealth(float newValue, bool init = false) { }

		private float _max;

		/// <summary>
		/// Has no setter or initializer, so it always reads false; the EnabledIf on Amount names
		/// it.
		/// </summary>
		bool False { [MethodImpl(MethodImplOptions.NoInlining)] get; }

		[Browsable(true)]
		[EnabledIf("False")]
		public float Amount { [MethodImpl(MethodImplOptions.NoInlining)] get { return amount; } [MethodImpl(MethodImplOptions.NoInlining)] set { amount = value; } }

		private float amount;
		/// <summary>
		/// While true, ApplyDamage ignores all damage; Kill does not check it.
		/// </summary>
		public bool GodModeCheat = false;

		public bool Invulnerable { [MethodImpl(MethodImplOptions.NoInlining)] get { return invulnerable; } [MethodImpl(MethodImplOptions.NoInlining)] set { invulnerable = value; } }

		private bool invulnerable = false;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
		public void BroadcastIsInVulnerable(bool value) { }

		public bool NeedHealthBar { [MethodImpl(MethodImplOptions.NoInlining)] get { return currentNeedHealthBar; } [MethodImpl(MethodImplOptions.NoInlining)] set { currentNeedHealthBar = value; } }

		private bool currentNeedHealthBar = false;

		public int NumberOfHPPerSmallNotchInHealthBar { [MethodImpl(MethodImplOptions.NoInlining)] get { return currentNumberOfHPPerSmallNotchInHealthBar; } [MethodImpl(MethodImplOptions.NoInlining)] set { currentNumberOfHPPerSmallNotchInHealthBar = value; } }

		private int currentNumberOfHPPerSmallNotchInHealthBar = 1;

		public int NumberOfHPPerLargeNotchInHealthBar { [MethodImpl(MethodImplOptions.NoInlining)] get { return currentNumberOfHPPerLargeNotchInHealthBar; } [MethodImpl(MethodImplOptions.NoInlining)] set { currentNumberOfHPPerLargeNotchInHealthBar = value; } }

		private int currentNumberOfHPPerLargeNotchInHealthBar = 10;

		public HudHealthBarsComponent.HealthBarType HealthBarType { [MethodImpl(MethodImplOptions.NoInlining)] get { return currentHealthBarType; } [MethodImpl(MethodImplOptions.NoInlining)] set { currentHealthBarType = value; } }

		/// <summary>
		/// The health bar type starts as Champion until a different type is assigned.
		/// </summary>
		private HudHealthBarsComponent.HealthBarType currentHealthBarType = HudHealthBarsComponent.HealthBarType.Champion;

		public bool ForceHealthBarVisible { [MethodImpl(MethodImplOptions.NoInlining)] get { return currentForceHealthBarVisible; } [MethodImpl(MethodImplOptions.NoInlining)] set { currentForceHealthBarVisible = value; } }

		private bool currentForceHealthBarVisible = false;

		public int BossHealthBarIndex { [MethodImpl(MethodImplOptions.NoInlining)] get { return currentBossHealthBarIndex; } [MethodImpl(MethodImplOptions.NoInlining)] set { currentBossHealthBarIndex = value; } }

		private int currentBossHealthBarIndex = 0;

		/// <summary>
		/// ReviveServerSideChecks sets this true; nothing in this class sets it back to false.
		/// </summary>
		public bool IsAliveOnServer;

		private HudHealthBarsComponent hudHealthBars = null;

		/// <summary>
		/// Uses &gt;=, so health pushed above the maximum through the Amount or HealthRatio setters
		/// still counts as at max.
		/// </summary>
		public bool AtMax { [MethodImpl(MethodImplOptions.NoInlining)] get { return amount >= _max; } }

		[Scriptable]
		public bool Alive{ [MethodImpl(MethodImplOptions.NoInlining)] get { return amount > 0f; } }

		[TemplateIgnore(true)]
		[Browsable(false)]
		public bool CanBeHealed { [MethodImpl(MethodImplOptions.NoInlining)] get { return canBeHealed; } [MethodImpl(MethodImplOptions.NoInlining)] set { canBeHealed = value; } }

		/// <summary>
		/// OnCreate sets this true; while it is false, Heal is refused unless forceHeal is passed.
		/// </summary>
		private bool canBeHealed;

		public float DOTAttackCapFactor { [MethodImpl(MethodImplOptions.NoInlining)] get { return dotAttackCapFactor; } [MethodImpl(MethodImplOptions.NoInlining)] set { dotAttackCapFactor = value; } }

		private float dotAttackCapFactor;
		/// <summary>
		/// What the last regeneration tick healed and the last over-time hit took, for the health bar.
		/// </summary>
		private float lastRegenAmount;
		/// <summary>
		/// Only DOT-flagged hits update this, and it holds the health actually lost after clamping,
		/// not the incoming amount.
		/// </summary>
		private float lastOverTimeDamageAmount;

		/// <summary>
		/// Backing delegates for the events below; add and remove only combine or detach handlers,
		/// and each raise uses ?. so an event with no subscribers does nothing.
		/// </summary>
		private EventHandler<HealthChangedEventArgs> healthChanged;
		private EventHandler<DamageReceivedEventArgs> damageReceived;
		private EventHandler<HealReceivedEventArgs> healReceived;
		private EventHandler<DamageReceivedEventArgs> death;
		private EventHandler<AboutToTakeDamageEventArgs> aboutToTakeDamage;
		private EventHandler<AboutToTakeDamageEventArgs> aboutToTakeLethalDamage;

		public event EventHandler<HealthChangedEventArgs> HealthChangedEvent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				healthChanged += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				healthChanged -= value;
			}
		}

		public event EventHandler<DamageReceivedEventArgs> DamageReceivedEvent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				damageReceived += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				damageReceived -= value;
			}
		}

		internal event EventHandler<HealReceivedEventArgs> HealReceivedEvent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				healReceived += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				healReceived -= value;
			}
		}

		/// <summary>
		/// Raised when the damage a damage-endure effect holds back for this character changes;
		/// the sender is that DamageEndureComponent.
		/// </summary>
		internal event EventHandler DamageEnduredChanged;

		[Scriptable]
		public event EventHandler<DamageReceivedEventArgs> DeathEvent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				death += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				death -= value;
			}
		}

		internal event EventHandler<AboutToTakeDamageEventArgs> AboutToTakeDamageEvent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				aboutToTakeDamage += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				aboutToTakeDamage -= value;
			}
		}

		internal event EventHandler<AboutToTakeDamageEventArgs> AboutToTakeLethalDamageEvent
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				aboutToTakeLethalDamage += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				aboutToTakeLethalDamage -= value;
			}
		}

		// allow dynamic registration of damage modifiers
		private float incomingDamageMultiplier = 1;
		/// <summary>
		/// Once SetIncomingDamage sets it, it replaces the amount of every later hit and ignores
		/// the multiplier; nothing in this class clears it.
		/// </summary>
		private float? overriddenDamageValue = null;
		/// <summary>
		/// A public multicast delegate, so each registered modifier sees the Damage left by the one
		/// before it.
		/// </summary>
		public DamageModifierDelegate DamageModifier;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void RegisterHudHealthBar() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UpdateHealthBarType() { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void UnregisterHudHealthBar() { }

		private BuffData[] dotBuffs;
		private BuffData[] regenBuffs;

		private CharacterComponent character;
		private ApplicationRole applicationRole;
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		public HealthComponent() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		static HealthComponent() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate() {
			character = GameObject.GetComponent<CharacterComponent>();
			// Starting true means a new component accepts heals without forceHeal.
			canBeHealed = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart() {
			// Subscribes only when a StatsComponent exists, then sets the maximum at once so
			// health starts from the current stats.
			StatsComponent stats = GameObject.GetComponent<StatsComponent>();
			if (stats != null)
				stats.StatsChangedEvent += OnStatsChanged;
			UpdateHealthWithStats();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate() {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop() {
			// Detaches the handler added in OnStart so stat changes stop reaching a stopped
			// component.
			StatsComponent stats = GameObject.GetComponent<StatsComponent>();
			if (stats != null)
				stats.StatsChangedEvent -= OnStatsChanged;
		}

		/// <summary>
		/// The maximum is the character's combat Health stat; the character keeps the share of its
		/// health it had (full when it had no maximum yet).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateHealthWithStats()
		{
			StatsComponent stats = GameObject.GetComponent<StatsComponent>();
			// Without stats or calculated stats, both the maximum and the health stay as they
			// were.
			if (stats == null || stats.CalculatedStats == null)
				return;
			// Keeps the proportion: 30 of 60 gives 0.5, so a new maximum of 100 yields 50; with no
			// maximum yet the ratio is 1 and health starts full.
			float ratio = _max > 0f ? amount / _max : 1f;
			float previous = amount;
			_max = stats.CalculatedStats[(int)CalculatedStatLevel.Combat][Stats.Type.Health];
			amount = ratio * _max;
			// Raised even when the value did not move, for example after a stats change that
			// leaves Health the same.
			healthChanged?.Invoke(this, new HealthChangedEventArgs(amount, previous));
		}

		private static bool godModePlayerImmortal;
		private static bool godModePlayerInvulnerable;
		private static bool godModeTowerInvulnerable;
		private static bool godModeAllyInvulnerable;
		private static bool godModeEnemyInvulnerable;
		private static bool godModeAllyInstantKill;

		[DebugAttribute("Gameplay")]
		public static bool GodModePlayerImmortal { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		[DebugAttribute("Gameplay")]
		public static bool GodModePlayerInvulnerable { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		[DebugAttribute("Gameplay")]
		public static bool GodModeTowerInvulnerable { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		[DebugAttribute("Gameplay")]
		public static bool GodModeAllyInvulnerable { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		[DebugAttribute("Gameplay")]
		public static bool GodModeEnemyInvulnerable { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		[DebugAttribute("Gameplay")]
		public static bool GodModeAllyInstantKill { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		#region Damage / Healing
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void RestoreToFullHealth() {
			float previous = amount;
			// Has no Alive check, so this also brings a dead character back;
			// ReviveServerSideChecks relies on that.
			amount = _max;
			healthChanged?.Invoke(this, new HealthChangedEventArgs(amount, previous));
		}

		/// <summary>
		/// Brings the character back on the server: a dead one gets its full health again, and it
		/// counts as alive on the server.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void ReviveServerSideChecks() {
			if (!Alive)
				RestoreToFullHealth();
			IsAliveOnServer = true;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void ApplyDamage(Damage damage) {
			// The dead and the invulnerable take no damage.
			if (!Alive || invulnerable || GodModeCheat)
				return;

			// Registered modifiers (shields, hit overrides) may change or replace the damage first; what they take
			// off the hit is soaked.
			float soaked = damage.Amount;
			// damage is this method's own copy of the reference. A modifier that assigns a new
			// Damage changes only what this method uses, while one that edits fields also changes
			// the caller's object. If 100 is lowered to 70, soaked ends at 30.
			DamageModifier?.Invoke(ref damage);
			soaked -= damage.Amount;

			// An override replaces the amount; otherwise the incoming multiplier scales it.
			float damageAmount = overriddenDamageValue.HasValue ? overriddenDamageValue.Value : damage.Amount * incomingDamageMultiplier;
			// Lethality is judged here, before listeners run: 80 damage with multiplier 1.5 is
			// 120, which counts as lethal at 50 health even if a listener later reduces the hit.
			bool lethal = damageAmount >= amount;
			// One args object serves both rounds, so a change made by an ordinary listener is
			// already seen by the lethal-damage listeners.
			AboutToTakeDamageEventArgs aboutToTakeDamageArgs = new AboutToTakeDamageEventArgs(damage, GameObject);
			// After each round the local damage becomes args.Damage, so a listener's replacement
			// is the one used from here on.
			SendAboutToTakeDamageEvent(aboutToTakeDamage, aboutToTakeDamageArgs, false, ref damage);
			if (lethal)
				SendAboutToTakeDamageEvent(aboutToTakeLethalDamage, aboutToTakeDamageArgs, false, ref damage);
			// A listener may hold the hit back, or change its amount (an endure reduces it).
			if (aboutToTakeDamageArgs.IsCancelled)
				return;
			// Recomputed so that a listener's edit to Amount or a replaced Damage takes effect; an
			// override still wins over both.
			damageAmount = overriddenDamageValue.HasValue ? overriddenDamageValue.Value : damage.Amount * incomingDamageMultiplier;

			float previous = amount;
			// Clamped at 0: with 50 health and 120 damage, health becomes 0 and the event reports
			// 50 taken, not 120.
			amount = System.Math.Max(0f, amount - damageAmount);
			// Amount is the health actually lost and soaked is what modifiers removed. IsLethalHit
			// is true when health reached 0, and IsForceKill is false on this path.
			DamageReceivedEventArgs damageReceivedArgs = new DamageReceivedEventArgs(damage.Inflictor, damage.Skill, damage.SkillDamage, previous - amount, soaked,
				damage.DamageType, damage.SourcePosition, damage.Direction, damage.KillingBlow, damage.IsCriticalHit, amount <= 0f, false, damage.ElementalRelation);

			if ((damage.DamageType & Damage.Type.DOT) != 0)
				lastOverTimeDamageAmount = previous - amount;
			// Events go HealthChanged, then DamageReceived, then Death on a lethal hit, and both
			// damage events share the same args.
			healthChanged?.Invoke(this, new HealthChangedEventArgs(amount, previous));
			damageReceived?.Invoke(this, damageReceivedArgs);
			if (amount <= 0f)
				death?.Invoke(this, damageReceivedArgs);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
		public void BroadcastDeath(DamageReceivedEventArgs damageReceived) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
		public void BroadcastDamage(DamageReceivedEventArgs damageReceived) {
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void HealPercentage(float healingPct)
		{
			// healingPct is in percent: a maximum of 200 and 5 gives 10. It counts as Regen with
			// no healer or skill, so it also updates the last regen amount.
			Heal(new Healing(null, null, _max * healingPct / 100f, Healing.Type.Regen));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void Heal(Healing healing, bool forceHeal = false)
		{
			// The dead are not healed, nor a character that cannot be healed unless it is forced.
			if (!Alive || (!canBeHealed && !forceHeal))
				return;

			float previous = amount;
			// Capped at the maximum: 90 of 100 healed by 20 ends at 100 and reports 10 gained.
			amount = System.Math.Min(_max, amount + healing.Amount);
			if (healing.HealingType == Healing.Type.Regen)
				lastRegenAmount = amount - previous;
			// HealReceived is raised before HealthChanged, the reverse of the damage order; both
			// are raised even when nothing was gained at full health.
			healReceived?.Invoke(this, new HealReceivedEventArgs(healing.Healer, healing.Skill, amount - previous, healing.HealingType));
			healthChanged?.Invoke(this, new HealthChangedEventArgs(amount, previous));
		}

		/// <summary>
		/// The health the last regeneration tick gave back.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal float GetRegenAmount()
		{
			return lastRegenAmount;
		}

		/// <summary>
		/// The health the last over-time (DOT) hit took.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal float GetODamageAmount()
		{
			return lastOverTimeDamageAmount;
		}

		/// <summary>
		/// A damage-endure effect tells the character's health that the damage it holds back changed.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void NotifyDamageEnduredChanged(DamageEndureComponent damageEndure)
		{
			// The sender is the endure component, not this health component, and the args are
			// empty.
			DamageEnduredChanged?.Invoke(damageEndure, EventArgs.Empty);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Client, RemoteAttribute.Permission.Server, true, false)]
		internal void BroadcastHeal(HealReceivedEventArgs healReceived) 
		{ 
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Verb]
		public void Kill()
		{
			// Goes through the normal path, so an invulnerable character survives it.
			Kill(false);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
		public void Kill(bool forceKill)
		{
			// Only a forced kill goes through invulnerability.
			if (!Alive || (invulnerable && !forceKill))
				return;

			// GodModeCheat is not checked here, unlike in ApplyDamage.
			float previous = amount;
			amount = 0f;
			// Reported as a Special hit with no inflictor or skill, from the character's own
			// position. It takes all remaining health and is always lethal.
			DamageReceivedEventArgs damageReceivedArgs = new DamageReceivedEventArgs(null, null, null, previous, 0f, Damage.Type.Special,
				GameObject.WorldPosition, Vector3.Zero, Vector3.Zero, false, true, forceKill, default(ElementalRelation));

			// Same order as ApplyDamage, except that Death is always raised because health is now
			// 0.
			healthChanged?.Invoke(this, new HealthChangedEventArgs(amount, previous));
			damageReceived?.Invoke(this, damageReceivedArgs);
			death?.Invoke(this, damageReceivedArgs);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IRecyclableCharacterComponent.FinishInitialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IRecyclableCharacterComponent.Cleanup()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void SendAboutToTakeDamageEvent(EventHandler<AboutToTakeDamageEventArgs> aboutToTakeDamageEvent,
			AboutToTakeDamageEventArgs args, bool isForceKill, ref Damage damage)
		{
			// Handlers run in subscription order on the shared args, and the last Damage any of
			// them assigned is copied back.
			aboutToTakeDamageEvent?.Invoke(this, args);
			damage = args.Damage;
		}
		#endregion

		#region Scriptable functions
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Scriptable]
		public void MultiplyIncomingDamage(float multiplier)
		{
			// Multiplies rather than sets, so two calls with 0.5 give 0.25; it has no effect while
			// an override is set.
			incomingDamageMultiplier *= multiplier;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Scriptable]
		public void SetIncomingDamage(float newDamage)
		{
			overriddenDamageValue = newDamage;
		}
		#endregion

		#region events handlers
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void OnStatsChanged(object sender, EventArgs e)
		{
			// Recomputes the maximum from the new stats while keeping the current health ratio.
			UpdateHealthWithStats();
		}
		#endregion

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void UpdateEnabled()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
