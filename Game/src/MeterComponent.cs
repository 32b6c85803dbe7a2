using Game.Character;
using Game.Util;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.Linq;

namespace Game
{
	/// <summary>
	/// Event arguments for when a meter is filled to its maximum. Does not fire when the meter is not at its maximum value but instead fills over its maximum (i.e. the number of fills goes up)
	/// </summary>
	public class MeterFilledEventArgs : SkillEventArgs
	{
		/// <summary>
		/// Was the meter full or did it fill past its maximum?
		/// </summary>
		public bool IsAtMaximumFill { get; internal set; }

		/// <summary>
		/// How many fills the meter holds now
		/// </summary>
		public int TotalFills { get; internal set; }

		/// <summary>
		/// The skill part that relays the meter's event (SkillMeterComponent)
		/// </summary>
		public SkillEffectComponent SkillComponent { get; set; }
	}

	/// <summary>
	/// Event arguments from the MeterConsumedEvent
	/// </summary>
	public class MeterConsumedEventArgs : SkillEventArgs
	{
		/// <summary>
		/// Did the meter consume successfully? A consume can fail if the meter had nothing in it
		/// </summary>
		public bool Success { get; internal set; }

		/// <summary>
		/// The character whose meter was consumed
		/// </summary>
		public CharacterComponent Character { get; internal set; }

		/// <summary>
		/// How many fills the meter held when it was consumed; null when not known
		/// </summary>
		public int? ConsumedFill { get; set; }

		/// <summary>
		/// The skill part that relays the meter's event (SkillMeterComponent)
		/// </summary>
		public SkillEffectComponent SkillComponent { get; set; }

		/// <summary>
		/// A listener sets this to keep the HUD's fill display until its own update clears it
		/// </summary>
		public bool DelayHudClear { get; set; }
	}

	/// <summary>
	/// Event arguments from the MeterAboutToAddValueEvent
	/// </summary>
	public class MeterAboutToAddValueEventArgs : SkillEventArgs
	{
		/// <summary>
		/// How much value is about to be added
		/// </summary>
		public float ValueToAdd { get; internal set; }

		/// <summary>
		/// The character whose meter is about to receive the value
		/// </summary>
		public CharacterComponent Character { get; internal set; }

		/// <summary>
		/// A listener sets this to keep the value from being added
		/// </summary>
		public bool Cancel { get; set; }
	}

	/// <summary>
	/// Defines a component to be used with a meter that charges up over time and can also be depleted
	/// </summary>
	[Component("Character/Meter", false)]
	public partial class MeterComponent : Component, IRecyclableCharacterComponent
	{
		/// <summary>
		/// A generic delegate with this signature is used for some events
		/// </summary>
		/// <param name="previousValue">The old value of the number of fills</param>
		/// <param name="newValue">The new value of the number of fills</param>
		public delegate void CurrentNumberOfFillsChangedDelegate(int previousValue, int newValue);

		/// <summary>
		/// A set of well-known meter types, representing the type of skill that the meter can be on.<para/>
		/// Before setting a new meter type, check here and re-use one of these values before creating a new value.
		/// </summary>
		public enum MeterType
		{
			SNKBasic,
			SNKHyperdrive,
			CowboyLeft,
			CowboyRight,
			CowboyExtra,
			SniperCamping,
			/// <summary>
			/// The HUD's meters: the special-power meter every character starts showing, and the
			/// punch and kick combos.
			/// </summary>
			SP,
			Punch,
			Kick
		}

		/// <summary>
		/// This class represents the state of a single meter that can save the meter's current state for comparison. 
		/// </summary>
		public class MeterState
		{
			public string MeterName; //!< What is the internal name of this meter?
			public float CurrentValue; //!< What is the current value of this meter?
			public int CurrentNumberOfFills; //!< What is the current number of fills that this meter has?
			public bool IsDepleting; //!< Has this meter started to be depleted by the passage of time?
			public bool IsVisible; //!< Should this meter be visible on the HUD?
		}

		/// <summary>
		/// What is the internal name of this meter? Set this before calling Start
		/// </summary>
		public string MeterName { get; set; }

		/// <summary>
		/// The type of skill the meter is on.
		/// </summary>
		public MeterType Type { get; set; }

		private MeterType? priority;

		/// <summary>
		/// Which meter the HUD shows when a character has several: the one of the lowest priority, given
		/// as a meter type's place among the types (the meter's own type when none is set).
		/// </summary>
		public MeterType Priority
		{
			get { return priority ?? Type; }
			set { priority = value; }
		}

		/// <summary>
		/// How full a hyperdrive meter is, from 0 to 1; -1 for a meter of another type.
		/// </summary>
		[TemplateIgnore(true)]
		public float HyperFillPercent { get { return Type == MeterType.SNKHyperdrive ? MeterFillPercent : -1f; } }

		/// <summary>
		/// What is the maximum value that can be in this meter at a time?
		/// </summary>
		public float MaxValue { get; set; }

		/// <summary>
		/// How many fills are needed to achieve the maximum value?
		/// </summary>
		public int MaxNumberOfFills { get; set; }

		/// <summary>
		/// The current value of the meter at the moment
		/// </summary>
		[TemplateIgnore(true)]
		public float CurrentValue { get; private set; }

		/// <summary>
		/// How many fills does this meter have currently?
		/// </summary>
		[TemplateIgnore(true)]
		public int CurrentNumberOfFills { get; private set; }

		/// <summary>
		/// How full is the meter, from 0 (empty) to 1 (all of its fills)?
		/// </summary>
		[TemplateIgnore(true)]
		public float MeterFillPercent { get { return CurrentValue / (MaxValue * MaxNumberOfFills); } }

		/// <summary>
		/// How long does it take to deplete this meter to exactly zero? (0 means that the meter doesn't deplete at all)
		/// </summary>
		public Ixtarex.Engine.Time TimeToDeplete { get; set; }

		/// <summary>
		/// Is the meter depleting right now? Do not change this value directly - use StartDepleting or StopDepleting instead
		/// </summary>
		[TemplateIgnore(true)]
		public bool IsDepleting { get; private set; }

		/// <summary>
		/// Can this meter continue to be filled even when it starts to be depleted?
		/// </summary>
		public bool CanAddValueWhileDepleting { get; set; }

		/// <summary>
		/// Backing field for IsVisible; the setter compares against this to skip unchanged values.
		/// </summary>
		bool isVisible;

		/// <summary>
		/// Is this meter visible to the player? (Only matters if this is in a playable character or if this character is the playable character's only enemy)
		/// </summary>
		public bool IsVisible
		{
			get
			{
				return isVisible;
			}
			set
			{
				// An unchanged value returns here, so repeated sets cause no network traffic.
				if (isVisible == value)
					return;

				isVisible = value;

				// Only the server broadcasts. On a client this setter just stores the value, which
				// lets BroadcastServerState assign IsVisible without echoing it back.
				if (!applicationRole.IsMultiplayerServer)
					return;

				BroadcastStateToClients();
			}
		}

		/// <summary>
		/// Does this meter resist the death of its owner changing what is saved? When true, the death of the owner character will not make permanent changes to the state of the meter and the state will freeze at the moment the character dies. This can be useful to have meters that preserve their state over the entire match.
		/// </summary>
		public bool ResistDeath { get; set; }

		/// <summary>
		/// This event occurs when the fills of this meter "overflow" - when the value goes above the max value. It will fire at every fill, not only at the end of a meter.
		/// </summary>
		public event EventHandler<MeterFilledEventArgs> MeterFilledEvent;

		/// <summary>
		/// This event occurs when the meter is consumed. The meter doesn't count as consumed if the consume did nothing
		/// </summary>
		public event EventHandler<MeterConsumedEventArgs> MeterConsumedEvent;

		/// <summary>
		/// This event occurs after the meter is updated, even if the meter distance doesn't change from this update
		/// </summary>
		public event EventHandler MeterUpdateEvent;

		/// <summary>
		/// This event occurs when the meter starts being depleted
		/// </summary>
		public event EventHandler MeterStartDepletingEvent;

		/// <summary>
		/// This event occurs when the meter stops being depleted (because the meter has become empty) Does not occur when the meter is stopped manually
		/// </summary>
		public event EventHandler MeterDepletedEvent;

		/// <summary>
		/// This event occurs when the meter is about to be added value (but after any problems like a cooldown can be validated). Setting Cancel to true will cause the meter to do nothing.
		/// </summary>
		public event EventHandler<MeterAboutToAddValueEventArgs> MeterAboutToAddValueEvent;

		/// <summary>
		/// This event occurs when the state of the meter is overridden due to a message from the server. IMPORTANT - this event only occurs in the client.
		/// </summary>
		public event EventHandler StateOverriddenByServerEvent;

		/// <summary>
		/// This event occurs when the current number of fills also has changed
		/// </summary>
		public event CurrentNumberOfFillsChangedDelegate CurrentNumberOfFillsChangedEvent;

		/// <summary>
		/// If this holds a state when FinishInitialize runs, that state is saved to the permanent
		/// manager and applied to this meter.
		/// </summary>
		MeterState meterState;

		/// <summary>
		/// Pending factor for the next AddValue only. It compounds: MultiplyNextAddValue(2) then
		/// MultiplyNextAddValue(1.5) scales the next add by 3, after which it returns to 1.
		/// </summary>
		float addValueMultiplier = 1f;

		ApplicationRole applicationRole;
		MultiplayerComponent multiplayer;
		PermanentMeterManagerComponent permanentMeterManager;

		CharacterComponent character;

		#region Base Meter Implementation

		/// <summary>
		/// Create all dependencies on components
		/// </summary>
		protected override void OnCreate()
		{
			// The role is read once here; every later server, client or proxy branch uses this
			// cached value.
			applicationRole = new ApplicationRole(World);
			multiplayer = GameObject.GetComponent<MultiplayerComponent>();
			permanentMeterManager = GameObject.GetComponent<PermanentMeterManagerComponent>();

			character = GameObject.GetComponent<CharacterComponent>();
		}

		/// <summary>
		/// Set up listeners to the owner and match events of the character
		/// </summary>
		public override void OnStart()
		{
			//Meter variable value initialisation
			CurrentValue = 0;
			// Reset on every start so a recycled character begins with an empty, non-depleting
			// meter.
			CurrentNumberOfFills = 0;
			IsDepleting = false;

			//Listen for character events
			HealthComponent characterEvents = GameObject.GetComponent<HealthComponent>();

			//Only when the character has a valid death, do we want to either save or reset the meter, so don't listen for a subsidiary character death
			if (!applicationRole.IsClientMultiplayer && !ResistDeath)
				characterEvents.DeathEvent += CharacterDeathEvent;


			//Meters do nothing on the client, it's driven by server events
			if (applicationRole.IsMultiplayerServer)
				multiplayer.OnClientReconnection += OnClientReconnection;
		}

		/// <summary>
		/// This method is an implicit listener called by the core engine. It's used to update logic for components in every frame - it updates the meters
		/// </summary>
		public override void OnUpdate()
		{
			base.OnUpdate();


			//Meters do nothing on the client, it's driven by server events
			if (applicationRole.IsClientMultiplayer)
				return;

			// Each update subtracts TimeToDeplete converted to seconds, scaled by any pending
			// multiplier. A TimeToDeplete of 2000 ms removes 2 per update.
			if (IsDepleting)
				AddValue((float)(TimeToDeplete.Milliseconds * -0.001f));

			// MeterUpdateEvent is raised on every server update, whether or not the value changed.
			OnMeterUpdate();
		}

		/// <summary>
		/// Clean up the delegates connection to event
		/// </summary>
		public override void OnStop()
		{
			// Remove delegates that have been added for the event
			GameObject.GetComponent<HealthComponent>().DeathEvent -= CharacterDeathEvent;

			//Meters do nothing on the client, it's driven by server events
			if (applicationRole.IsMultiplayerServer)
				multiplayer.OnClientReconnection -= OnClientReconnection;

		}

		protected override void OnDestroy()
		{
			// Drops every subscriber so a destroyed meter no longer holds or calls them.
			MeterFilledEvent = null;
			MeterConsumedEvent = null;
			MeterUpdateEvent = null;
			MeterStartDepletingEvent = null;
			MeterDepletedEvent = null;
			MeterAboutToAddValueEvent = null;
			StateOverriddenByServerEvent = null;
			CurrentNumberOfFillsChangedEvent = null;
		}

		#endregion

		#region Base Meter Functions

		/// <summary>
		/// Add a value to the meter. Passing a negative value will cause the current value of the meter to be deducted by the corresponding positive value.
		/// </summary>
		/// <param name="valueToAdd">How much value to add to the meter (can be negative)</param>
		public void AddValue(float valueToAdd)
		{

			//Meters do nothing on the client, it's driven by server events
			if (applicationRole.IsClientMultiplayer)
				return;

			// Captured before the value changes so the fills-changed event can report old and new
			// counts.
			var previousFills = CurrentNumberOfFills;

			// The multiplier is applied before listeners see the amount; a listener may then
			// change ValueToAdd or set Cancel.
			var newValueToAdd = valueToAdd * addValueMultiplier;
			var eventArgs = new MeterAboutToAddValueEventArgs()
			{
				Character = character,
				ValueToAdd = newValueToAdd,
			};

			//Setting the cancel flag to true prevents the value from being added to the meter
			if (MeterAboutToAddValueEvent != null)
				MeterAboutToAddValueEvent(this, eventArgs);

			// A cancelled add returns before the multiplier reset below, so a pending multiplier
			// carries over to the next add and nothing is broadcast.
			if (eventArgs.Cancel)
				return;

			// From here on the listener's amount is used, not the original argument.
			var valueToAddAfterCancel = eventArgs.ValueToAdd;

			// The value is clamped to 0..MaxValue * MaxNumberOfFills. With MaxValue 100 and 3
			// fills, 250 + 80 becomes 300.
			CurrentValue = System.Math.Max(0, System.Math.Min(MaxValue * MaxNumberOfFills, CurrentValue + valueToAddAfterCancel));
			// Fills are the whole number of MaxValue units held, truncated: 250 / 100 gives 2, and
			// 300 gives 3, capped at MaxNumberOfFills.
			CurrentNumberOfFills = System.Math.Max(0, System.Math.Min(MaxNumberOfFills, (int)(CurrentValue / MaxValue)));

			//Check if the meter is depleted
			if (IsDepleting && valueToAdd < 0 && CurrentNumberOfFills <= 0)
				StopDepleting();

			//Update the depleting state of other actors since the Meter component updates the depleting in OnUpdate
			if (valueToAddAfterCancel < 0 && CurrentValue <= 0)
				StopDepleting();

			//Update any related events
			if (CurrentNumberOfFills != previousFills)
			{
				// Fires only when the whole number of fills changed, not on every add.
				if (CurrentNumberOfFillsChangedEvent != null)
					CurrentNumberOfFillsChangedEvent(previousFills, CurrentNumberOfFills);
			}

			//Update the value for next time
			addValueMultiplier = 1f;

			//Let everyone know about the state of the meter
			BroadcastStateToClients();
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
		void BroadcastAddValue(float valueToAdd)
		{
			AddValue(valueToAdd);
		}

		/// <summary>
		/// The consume action indicates that this meter has been consumed. WARNING: Do not rely on this to be a game logic event, it's a display event and if it happens on the client, it will not be received by the server until the next time the meter is synchronized. Game logic events should be pushed to the server exactly like this, though.
		/// </summary>
		public void Consume()
		{
			//If CurrentValue is 0 or less then don't reset it to Zero. This is indicating that the skill was cancelled midway through (course correct) and not fully completed.
			bool success = CurrentValue > 0;

			//Send notification to subscribers
			if (MeterConsumedEvent != null)
			{
				var eventArgs = new MeterConsumedEventArgs()
				{
					Character = character,
					Success = success,
					ConsumedFill = CurrentNumberOfFills,
				};

				// The event fires before Clear, so handlers still see the value and fills from
				// before the consume.
				MeterConsumedEvent(this, eventArgs);
			}

			//Reset meter if it was consumed successfully
			if (success)
				Clear();

			// After a successful consume Clear has already set fills to 0, so that is the count
			// sent.
			if (applicationRole.IsMultiplayerServer)
				InvokeRemote(nameof(BroadcastConsume), Player.Remote, success, CurrentNumberOfFills);
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
		void BroadcastConsume(bool success, int newNumberOfFills)
		{
			//Correct any divergence from the server that might have accumulated
			CurrentNumberOfFills = newNumberOfFills;
			// Runs the local consume after the server's fill count has been applied above.
			Consume();
		}

		/// <summary>
		/// Resets/Clears the number of fills found in the meter
		/// </summary>
		public void Clear()
		{
			// The old count is kept so the fills-changed event fires only if the meter held at
			// least one fill.
			int previousNumberOfFills = CurrentNumberOfFills;
			CurrentNumberOfFills = 0;
			CurrentValue = 0;
			// Raises MeterDepletedEvent if the meter was depleting.
			StopDepleting();

			if (previousNumberOfFills != CurrentNumberOfFills)
			{
				if (CurrentNumberOfFillsChangedEvent != null)
					CurrentNumberOfFillsChangedEvent(previousNumberOfFills, CurrentNumberOfFills);
			}

			if (applicationRole.IsMultiplayerServer)
				InvokeRemote(nameof(BroadcastClear), Player.Remote);
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
		void BroadcastClear()
		{
			Clear();
		}

		/// <summary>
		/// Start depleting the meter
		/// </summary>
		public void StartDepleting()
		{
			// A TimeToDeplete of zero or less means the meter never depletes. A meter already
			// depleting is left as is, so MeterStartDepletingEvent fires once per start.
			if (IsDepleting || TimeToDeplete.Milliseconds <= 0)
				return;

			IsDepleting = true;

			if (MeterStartDepletingEvent != null)
				MeterStartDepletingEvent(this, EventArgs.Empty);

			// Only the server broadcasts, so a client replaying this call does not send it back.
			if (applicationRole.IsMultiplayerServer)
				BroadcastStartDepleting();
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
		void BroadcastStartDepleting()
		{
			StartDepleting();
		}

		/// <summary>
		/// Stop depleting the meter
		/// </summary>
		public void StopDepleting()
		{
			// This guard limits MeterDepletedEvent to one raise per depletion.
			if (!IsDepleting)
				return;

			IsDepleting = false;

			if (MeterDepletedEvent != null)
				MeterDepletedEvent(this, EventArgs.Empty);

			if (applicationRole.IsMultiplayerServer)
				BroadcastStopDepleting();
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
		void BroadcastStopDepleting()
		{
			StopDepleting();
		}

		/// <summary>
		/// This overrides the current state of the meter on the client with a state from the server. This is used when a disagreement about the value of the meter is found to persist and needs to be corrected.
		/// </summary>
		void OnClientReconnection(object sender, EventArgs e)
		{
			// Runs on the server when a client is added to the game, sending it the full current
			// state.
			BroadcastStateToClients(true);
		}

		/// <summary>
		/// The server sends the meter's whole state to the clients; a reconnection marks it as
		/// overriding what a client holds.
		/// </summary>
		void BroadcastStateToClients(bool isReconnection = false)
		{
			if (applicationRole.IsMultiplayerServer)
				BroadcastServerState(CurrentValue, CurrentNumberOfFills, IsDepleting, IsVisible, isReconnection);
		}

		[Remote(RemoteAttribute.Permission.Server, RemoteAttribute.Permission.Client, true, false)]
		void BroadcastServerState(float currentValue, int currentNumberOfFills, bool isDepleting, bool isVisible, bool isReconnection)
		{
			// Raised before the fields are assigned, so handlers reading CurrentNumberOfFills
			// still see the old count.
			if (CurrentNumberOfFills != currentNumberOfFills)
			{
				if (CurrentNumberOfFillsChangedEvent != null)
					CurrentNumberOfFillsChangedEvent(CurrentNumberOfFills, currentNumberOfFills);
			}

			CurrentValue = currentValue;
			CurrentNumberOfFills = currentNumberOfFills;
			IsDepleting = isDepleting;
			// Goes through the setter; on a client that only stores the value.
			IsVisible = isVisible;

			// StateOverriddenByServerEvent is raised only for reconnection updates.
			if (isReconnection && StateOverriddenByServerEvent != null)
				StateOverriddenByServerEvent(this, EventArgs.Empty);
		}
		#endregion

		#region Meter Functions

		/// <summary>
		/// Notify listeners about results from the meter update
		/// </summary>
		void OnMeterUpdate()
		{
			if (MeterUpdateEvent != null)
				MeterUpdateEvent(this, EventArgs.Empty);
		}

		/// <summary>
		/// Multiplies the next value that will get added to the meter.
		/// </summary>
		public void MultiplyNextAddValue(float multiplier)
		{
			// Multiplies into any pending factor instead of replacing it.
			addValueMultiplier *= multiplier;
		}

		// A more generic CharacterDeath hook to drive meters
		void CharacterDeathEvent(object sender, DamageReceivedEventArgs e)
		{
			// Subscribed in OnStart only for non-proxy roles and only when ResistDeath is false at
			// that moment; changing ResistDeath later does not add or remove this handler.
			Clear();
		}
		#endregion

		/// <summary>
		/// This operation is a do  nothing unless this class is the best match. In that event this operation configures the MeterComponent 
		/// </summary>
		void IRecyclableCharacterComponent.FinishInitialize()
		{
			// Nothing happens unless a saved state is held here.
			MeterState savedState = meterState;
			if (savedState != null)
			{
				permanentMeterManager.SaveMeter(character.SpawnInfo, savedState);
				// Applied as a reconnection, so StateOverriddenByServerEvent is raised for the
				// restored state.
				BroadcastServerState(savedState.CurrentValue, savedState.CurrentNumberOfFills, savedState.IsDepleting, savedState.IsVisible, true);
			}
		}

		void IRecyclableCharacterComponent.Cleanup()
		{
		}
	}
}
