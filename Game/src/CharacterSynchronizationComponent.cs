using System;
using System.Collections.Generic;
using System.IO;
using Game.Util;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
	[Ixtarex.Engine.Component("Character/Character Synchronization", false)]
	public class CharacterSynchronizationComponent : Component, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Count must stay last. It equals the number of real fields (four) only while nothing
		/// follows it.
		/// </summary>
		public enum RemoteStateField
		{
			Position,
			MoveInputs,
			HorizontalRotation,
			HealthRatio,
			Count
		}

		public struct SynchronizeParam
		{
			public bool NeedSynchronize;
			public bool RefreshAllField;
		}

		/// <summary>
		/// Default numbering gives 0 and 1. Inserting a member before NeedRemoteStateUpdate changes
		/// its value.
		/// </summary>
		public enum VisibilityState
		{
			WasVisible,
			NeedRemoteStateUpdate,
		}

		/// <summary>
		/// Where the character is in its multiplayer synchronization: None until its first
		/// multiplayer frame, then OnFirstFrame.
		/// </summary>
		public enum SyncState
		{
			None,
			OnFirstFrame,
		}

		/// <summary>
		/// The character's synchronization state, set by its CharacterComponent.
		/// </summary>
		public SyncState CharacterState { get; set; }

		public bool IsOwner
		{
			set
			{
				isOwner = value;
			}
			get
			{
				return isOwner;
			}
		}

		public float PositionSynchronisationTolerance
		{
			set
			{
				positionSynchronisationTolerance = value;
			}
		}

		public float PositionSynchronisationTeleportTolerance
		{
			set
			{
				positionSynchronisationTeleportTolerance = value;
			}
		}

		public float RotationSynchronisationTolerance
		{
			set
			{
				rotationSynchronisationTolerance = value;
			}
		}

		public float PositionSynchronisationSlowdownModifier
		{
			set
			{
			}
		}

		public float PositionSynchronisationSpeedUpModifier
		{
			set
			{
			}
		}

		public bool NeedPositionOverride { get; private set; }

		public Vector3 PositionOverrideModifier { get; private set; }

		public bool CanMove { get; }

		public float MaxSpeed
		{
			set
			{
				maxSpeed = value;
			}
		}

		public float Accel
		{
			set
			{
			}
		}

		private bool isOwner;
		private float positionSynchronisationTolerance;
		private float positionSynchronisationTeleportTolerance;
		private float rotationSynchronisationTolerance;
		private float positionSynchronisationSlowdownModifier;
		private float positionSynchronisationSpeedUpModifier;
		private bool needPositionOverride;

		/// <summary>
		/// Get-only auto property, so only a constructor or an initializer can assign it.
		/// </summary>
		private GameSynchronizationComponent multiSync
		{
			get;
		}

		private bool[] RemoteStateFieldWriteDirtyFlag;

		/// <summary>
		/// A quantized position counts centimetres.
		/// </summary>
		private const float PositionQuantization = 100f;

		protected override void OnCreate()
		{
			RemoteStateFieldWriteDirtyFlag = new bool[(int)RemoteStateField.Count];
		}

		/// <summary>
		/// The match's server owns the character's state: it samples it for the clients, which apply it.
		/// </summary>
		public override void OnStart()
		{
			character = GameObject.GetComponent<CharacterComponent>();
			health = GameObject.GetComponent<HealthComponent>();
			multiplayer = World.Root.GetComponent<MultiplayerComponent>(true);
			applicationRole = new ApplicationRole(World);
			IsOwner = applicationRole.IsMultiplayerServer;
			if (IsOwner)
				currentRemoteState = new CharacterRemoteState { RemoteStateFieldReadDirtyFlag = new bool[(int)RemoteStateField.Count] };
		}

		protected override void OnDestroy()
		{
		}

		public void SynchronizeInputs(Vector2 newInputs)
		{
			character.MoveInput = newInputs;
		}

		/// <summary>
		/// The owner samples the character: a field that changed is marked dirty, and a state holding
		/// the dirty fields replaces the synchronized one.
		/// </summary>
		public override void OnConstantUpdate()
		{
			if (!isOwner || character == null)
				return;
			InitRemoteStateFieldDirtyFlag();
			CharacterRemoteState state = new CharacterRemoteState
			{
				PositionX = currentRemoteState.PositionX,
				PositionY = currentRemoteState.PositionY,
				HorizontalRotation = currentRemoteState.HorizontalRotation,
				MoveInputsX = currentRemoteState.MoveInputsX,
				MoveInputsY = currentRemoteState.MoveInputsY,
				HealthRatio = currentRemoteState.HealthRatio,
			};
			previousRemoteState = currentRemoteState;
			currentRemoteState = state;
			QuantizePositionAndAssign(GameObject.WorldPosition);
			Angle angle;
			Vector3 axis;
			GameObject.WorldRotation.ToAngleAxis(out angle, out axis);
			state.HorizontalRotation = (short)System.Math.Round(axis.Y < 0f ? -angle.Degrees : angle.Degrees);
			state.MoveInputsX = (byte)(sbyte.MaxValue + 1 + System.Math.Round(character.MoveInput.X * sbyte.MaxValue));
			state.MoveInputsY = (byte)(sbyte.MaxValue + 1 + System.Math.Round(character.MoveInput.Y * sbyte.MaxValue));
			state.HealthRatio = health != null ? (byte)System.Math.Round(health.HealthRatio * byte.MaxValue) : byte.MaxValue;
			RemoteStateFieldWriteDirtyFlag[(int)RemoteStateField.HorizontalRotation] = state.HorizontalRotation != previousRemoteState.HorizontalRotation;
			RemoteStateFieldWriteDirtyFlag[(int)RemoteStateField.MoveInputs] = state.MoveInputsX != previousRemoteState.MoveInputsX || state.MoveInputsY != previousRemoteState.MoveInputsY;
			RemoteStateFieldWriteDirtyFlag[(int)RemoteStateField.HealthRatio] = state.HealthRatio != previousRemoteState.HealthRatio;
			state.RemoteStateFieldReadDirtyFlag = (bool[])RemoteStateFieldWriteDirtyFlag.Clone();
			if (System.Array.IndexOf(RemoteStateFieldWriteDirtyFlag, true) < 0)
				currentRemoteState = previousRemoteState;
		}

		/// <summary>
		/// A client applies the state the server sent: the move inputs and health ratio that changed,
		/// then the position and rotation corrections. The client of the player's own champion (the
		/// match's own player's character) first sends the server its input's move when it changes:
		/// the server moves the champion, and its state comes back.
		/// </summary>
		public override void OnUpdate()
		{
			if (isOwner || currentRemoteState == null || character == null)
				return;
			if (multiplayer?.MyPlayer?.Character == character && character.Input.Move.Value != sentMoveInput)
			{
				sentMoveInput = character.Input.Move.Value;
				new RemoteCallContext(this, false, "CharacterSynchronizationComponent.SynchronizeInputs").InvokeFor(ServerChannel.Instance, new CharacterInputRemoteState { MoveInputX = sentMoveInput.X, MoveInputY = sentMoveInput.Y });
			}
			if (needRemoteStateUpdate)
			{
				needRemoteStateUpdate = false;
				bool[] dirty = currentRemoteState.RemoteStateFieldReadDirtyFlag;
				if (dirty[(int)RemoteStateField.MoveInputs])
					SynchronizeInputs(new Vector2((currentRemoteState.MoveInputsX - sbyte.MaxValue - 1) / (float)sbyte.MaxValue, (currentRemoteState.MoveInputsY - sbyte.MaxValue - 1) / (float)sbyte.MaxValue));
				if (dirty[(int)RemoteStateField.HealthRatio] && health != null)
					health.HealthRatio = currentRemoteState.HealthRatio / (float)byte.MaxValue;
				previousRemoteState = currentRemoteState;
			}
			ApplyPositionCorrection(World.DeltaTime);
			ApplyRotationCorrection();
		}

		/// <summary>
		/// Within the tolerance the client's position stays; past the teleport tolerance it is set
		/// to the server's; between them it closes on the server's at MaxSpeed.
		/// </summary>
		private void ApplyPositionCorrection(Time dt)
		{
			Vector3 position = GameObject.WorldPosition;
			Vector3 delta = new Vector3(currentRemoteState.PositionX / PositionQuantization - position.X, 0f, currentRemoteState.PositionY / PositionQuantization - position.Z);
			float distance = delta.Length;
			if (distance <= positionSynchronisationTolerance)
				return;
			if (distance > positionSynchronisationTeleportTolerance)
				GameObject.WorldPosition = position + delta;
			else
				GameObject.WorldPosition = position + delta * System.Math.Min(1f, maxSpeed * dt.Seconds / distance);
		}

		/// <summary>
		/// The client's character turns to the server's horizontal rotation when it differs by more
		/// than the tolerance (in degrees, as the state holds it).
		/// </summary>
		private void ApplyRotationCorrection()
		{
			Angle angle;
			Vector3 axis;
			GameObject.WorldRotation.ToAngleAxis(out angle, out axis);
			float degrees = axis.Y < 0f ? -angle.Degrees : angle.Degrees;
			float difference = System.Math.Abs((currentRemoteState.HorizontalRotation - degrees) % 360f);
			if (System.Math.Min(difference, 360f - difference) > rotationSynchronisationTolerance)
				character.HorizontalRotation = currentRemoteState.HorizontalRotation * Angle.Deg2Rad;
		}

		/// <summary>
		/// Remote-callable overload of SynchronizeInputs, taking a whole input state instead of a
		/// Vector2. Peer defaults to null, so callers may leave it out. The server takes a player's
		/// move input: its character moves by it.
		/// </summary>
		[Ixtarex.Engine.Remote(Ixtarex.Engine.RemoteAttribute.Permission.All, Ixtarex.Engine.RemoteAttribute.Permission.All, false, false)]
		protected void SynchronizeInputs(CharacterInputRemoteState syncState, RemoteSource peer = null)
		{
			SynchronizeInputs(new Vector2(syncState.MoveInputX, syncState.MoveInputY));
		}

		private float currentSpeed;
		private float maxSpeed;
		private float accel;
		private CharacterComponent character;
		private HealthComponent health;
		private MultiplayerComponent multiplayer;
		private GridComponent grid;
		private int characterNetworkId;
		private CharacterRemoteState currentRemoteState;
		private CharacterRemoteState previousRemoteState;
		private int lastServerFrameIdReceived;
		private int lastSampleFrameId;
		private int lastProcessFrameId;
		private Dictionary<PlayerComponent, int> characterVisibilityFlagForPlayers;
		private Dictionary<FactionComponent, int> characterVisibilityFlagForFactions;
		private bool needRemoteStateUpdate;
		private ApplicationRole applicationRole;

		/// <summary>
		/// The move input the client of the player's own champion last sent the server.
		/// </summary>
		private Vector2 sentMoveInput;

		[Ixtarex.Templates.TemplateIgnore(true)]
		[System.ComponentModel.Browsable(false)]
		[Sync(false, false, -1, SyncAttribute.DirtyAttributeMode.Manual)]
		public CharacterRemoteState RemoteState
		{
			get
			{
				return currentRemoteState;
			}
			set
			{
				// A client takes the server's state: a field it sent dirty, or one that differs from
				// the last state applied, is applied at the next update.
				currentRemoteState = value;
				if (value == null)
					return;
				value.RemoteStateFieldReadDirtyFlag[(int)RemoteStateField.MoveInputs] |= previousRemoteState == null || value.MoveInputsX != previousRemoteState.MoveInputsX || value.MoveInputsY != previousRemoteState.MoveInputsY;
				value.RemoteStateFieldReadDirtyFlag[(int)RemoteStateField.HealthRatio] |= previousRemoteState == null || value.HealthRatio != previousRemoteState.HealthRatio;
				needRemoteStateUpdate = true;
			}
		}

		public CharacterInputRemoteState InputRemoteState
		{
			set
			{
			}
		}

		public void ForceRemoteStateUpdate()
		{
		}

		/// <summary>
		/// A Vector3 goes in but only two values come out, so one axis is dropped. Each output must
		/// fit a short, -32768..32767.
		/// </summary>
		private void QuantizePosition(Vector3 pos, out short x, out short y)
		{
			x = (short)System.Math.Round(pos.X * PositionQuantization);
			y = (short)System.Math.Round(pos.Z * PositionQuantization);
		}

		public void QuantizePositionAndAssign(Vector3 pos)
		{
			short x, y;
			QuantizePosition(pos, out x, out y);
			RemoteStateFieldWriteDirtyFlag[(int)RemoteStateField.Position] = x != currentRemoteState.PositionX || y != currentRemoteState.PositionY;
			currentRemoteState.PositionX = x;
			currentRemoteState.PositionY = y;
		}

		public void InitRemoteStateFieldDirtyFlag()
		{
			for (int field = 0; field < RemoteStateFieldWriteDirtyFlag.Length; field++)
				RemoteStateFieldWriteDirtyFlag[field] = false;
		}

		public void WritePackedCharacterRemoteState(BinaryWriter binWriter, bool forceAllField = false)
		{
		}

		public void ReadPackedCharacterRemoteState(BinaryReader binReader)
		{
		}

		/// <summary>
		/// Static and takes the state by ref, so it can replace the caller's instance as well as
		/// fill it in.
		/// </summary>
		public static void ReadFromStream(BinaryReader binReader, ref CharacterRemoteState remoteState)
		{
		}

		public CharacterSynchronizationComponent() : base()
		{
		}

		/// <summary>
		/// Static, so every instance of this class shares one map.
		/// </summary>
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// Explicit interface implementation, reachable only through an IFastAccess reference.
		/// </summary>
		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}

	/// <summary>
	/// Compact per-character snapshot. Position and rotation are shorts, while move inputs and
	/// health ratio are bytes limited to 0..255.
	/// </summary>
	public class CharacterRemoteState
	{
		public CharacterRemoteState() : base()
		{
		}

		public short PositionX;
		public short PositionY;
		public short HorizontalRotation;
		public byte MoveInputsX;
		public byte MoveInputsY;
		public byte HealthRatio;
		public bool[] RemoteStateFieldReadDirtyFlag;
	}
}
