/*
 * Rotates the game object of the ZoneComponent on the same object about its Z axis while rotating
 * is set. It turns either at a constant rate or toward a target angle over a set time. Rotation
 * starts on zone initialisation when StartRotationOnSpawn is set, or through the scriptable
 * StartRotation. It stops at anticipation end, on StopRotation, or when the component stops.
 * OnUpdate does the turning each frame from World.DeltaTime and World.TotalTime.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;using System.Runtime.CompilerServices;
using Ixtarex.Aspects;namespace Game
{
	[Scriptable]
	[Component("Skills/Zone Rotation", false)]
	internal class ZoneRotationComponent : Component, IFastAccess
	{
		public bool StartRotationOnSpawn
		{
			set
			{
				this.startRotationOnSpawn = value;
			}
		}

		public bool ContinuousRotation
		{
			set
			{
				this.continuousRotation = value;
			}
		}

		private bool DiscreteRotation
		{
			get
			{
				return !this.continuousRotation;
			}
		}

		[VisibleIf("ContinuousRotation")]
		public float DegreesPerSecond
		{
			set
			{
				this.degreesPerSecond = value;
			}
		}

		[VisibleIf("DiscreteRotation")]
		public float TargetRotationInDegrees
		{
			set
			{
				this.targetRotationInDegrees = value;
			}
		}

		[VisibleIf("DiscreteRotation")]
		public float SecondsToReachTargetRotation
		{
			set
			{
				this.secondsToReachTargetRotation = value;
			}
		}
		private bool continuousRotation;

		private float degreesPerSecond;

		private float targetRotationInDegrees;

		private float secondsToReachTargetRotation;

		private bool startRotationOnSpawn;

		private ZoneComponent zone;

		private bool rotating;
		
		private static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
			{ new FastTokenKey("StartRotationOnSpawn"), 0 },
			{ new FastTokenKey("ContinuousRotation"), 1 },
			{ new FastTokenKey("DegreesPerSecond"), 2 },
			{ new FastTokenKey("TargetRotationInDegrees"), 3 },
			{ new FastTokenKey("SecondsToReachTargetRotation"), 4 },
		};
[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnCreate()
		{
			this.zone = this.GameObject.GetComponent<ZoneComponent>();
			this.zone.ZoneInitEvent += this.ZoneInit;
			this.zone.AnticipationEndEvent += this.ZoneAnticipationEnded;
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnUpdate()
		{
			if (this.rotating)
			{
				// Discrete rotation needs a non-zero target and a positive duration; otherwise
				// nothing turns.
				if (this.continuousRotation)
				{
					// Converts degrees to radians (pi / 180) and scales by frame time, so 90
					// degrees per second at DeltaTime 0.02 turns 1.8 degrees this frame.
					this.zone.GameObject.WorldRotation *= new Quaternion { EulerRad = new Vector3(0f, 0f, 0.017453292f * this.degreesPerSecond * World.DeltaTime) };
				}
				else if (this.targetRotationInDegrees != 0f && this.secondsToReachTargetRotation > 0f)
				{
					Vector3 euler = this.zone.GameObject.WorldRotation.GetEuler();
					float rotationDelta = this.targetRotationInDegrees;
					rotationDelta = Ixtarex.Engine.Math.ClampAngle(rotationDelta);
					float clampedTarget = Ixtarex.Engine.Math.ClampAngle(this.targetRotationInDegrees);
					rotationDelta -= clampedTarget;
					// The angles come back in radians and are turned into degrees here, so a
					// target in degrees can be added before Deg2Rad converts them back.
					euler *= 57.29578f;
					float durationMs = this.secondsToReachTargetRotation * 1000f;
					// zone.startTime is compared with world time in milliseconds, so it is read as
					// milliseconds too.
					if ((World.TotalTime.Seconds * 1000f) - this.zone.startTime < durationMs)
					{
						// The Slerp factor grows as time runs out: with 500 ms left and DeltaTime
						// 0.02 it is 0.02 * (1000 / 500) * 2 = 0.08.
						this.zone.GameObject.WorldRotation = Quaternion.Slerp(this.zone.GameObject.WorldRotation, new Quaternion { EulerRad = new Vector3(euler.X, euler.Y, euler.Z + rotationDelta) * Angle.Deg2Rad }, World.DeltaTime * (1000f / (durationMs - ((World.TotalTime.Seconds * 1000f) - this.zone.startTime)) * 2f));
					}
					else
					{
						// Once the duration has passed, Z is set to the current angle plus the
						// full target, with no interpolation.
						this.zone.GameObject.WorldRotation = new Quaternion { EulerRad = new Vector3(euler.X, euler.Y, euler.Z + this.targetRotationInDegrees) * Angle.Deg2Rad };
					}
				}
			}
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStop()
		{
			this.rotating = false;
			this.zone.AnticipationEndEvent -= this.ZoneAnticipationEnded;
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		protected override void OnDestroy()
		{
			this.zone.ZoneInitEvent -= this.ZoneInit;
			this.zone.AnticipationEndEvent -= this.ZoneAnticipationEnded;
			this.zone.AnticipationEndEvent -= this.ZoneAnticipationEnded;
		}

		[Scriptable]
		public void StartRotation()
		{
			this.rotating = true;
		}

		[Scriptable]
		public void StopRotation()
		{
			this.rotating = false;
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		private void ZoneInit(object sender, EventArgs e)
		{
			if (this.startRotationOnSpawn)
			{
				this.rotating = true;
			}
		}
[MethodImpl(MethodImplOptions.NoInlining)]
		private void ZoneAnticipationEnded(object sender, EventArgs e)
		{
			this.rotating = false;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
			case 0:
				this.StartRotationOnSpawn = (bool)value;
				break;
			case 1:
				this.ContinuousRotation = (bool)value;
				break;
			default:
				base.SetFastValue(token, level, value);
				break;
			}
		}
	}
}
