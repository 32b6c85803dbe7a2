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
			}
		}

		public float PositionSynchronisationTeleportTolerance
		{
			set
			{
			}
		}

		public float RotationSynchronisationTolerance
		{
			set
			{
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

		protected override void OnCreate()
		{
		}

		public override void OnStart()
		{
		}

		protected override void OnDestroy()
		{
		}

		public void SynchronizeInputs(Vector2 newInputs)
		{
		}

		public override void OnConstantUpdate()
		{
		}

		public override void OnUpdate()
		{
		}

		private void ApplyPositionCorrection(Time dt)
		{
		}

		private void ApplyRotationCorrection()
		{
		}

		/// <summary>
		/// Remote-callable overload of SynchronizeInputs, taking a whole input state instead of a
		/// Vector2. Peer defaults to null, so callers may leave it out.
		/// </summary>
		[Ixtarex.Engine.Remote(Ixtarex.Engine.RemoteAttribute.Permission.Any, Ixtarex.Engine.RemoteAttribute.Permission.Any, false, false)]
		protected void SynchronizeInputs(CharacterInputRemoteState syncState, RemoteSource peer = null)
		{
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

		[Ixtarex.Templates.TemplateIgnore(true)]
		[System.ComponentModel.Browsable(false)]
		public CharacterRemoteState RemoteState
		{
			set
			{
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
			x = default(short);
			y = default(short);
		}

		public void QuantizePositionAndAssign(Vector3 pos)
		{
		}

		public void InitRemoteStateFieldDirtyFlag()
		{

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
