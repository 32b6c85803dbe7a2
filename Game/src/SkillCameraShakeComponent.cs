/*
 * Drives a shake on the scene's top-down camera from skill sequences. Editor properties fill
 * private fields, and the falloff flag decides which amplitude settings the editor shows. The
 * camera is looked up the first time it is needed. Shake sets both translation and rotation shake,
 * and ShakeRotation sets rotation only. ShakeWithFalloff gives the camera an origin along with min
 * and max amplitude settings, so it can scale the shake by distance.
 */
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;

namespace Game
{
	[Scriptable]
	[Component("Skills/Camera Shake")]
	class SkillCameraShakeComponent : SkillEffectComponent, IFastAccess
	{
		[Category("Shake")]
		public bool UseShakeFalloff { set { useShakeFalloff = value; } }
		/// <summary>
		/// The inverse of the falloff flag, so the editor shows the plain Amplitude only when
		/// falloff is off.
		/// </summary>
		bool DoNotUseShakeFalloff => !useShakeFalloff;
		
		[Category("Shake")]
		[VisibleIf("DoNotUseShakeFalloff")]
		public Vector3 Amplitude   {   set   {   amplitude = value;   }   }
		
		[Category("Shake")]
		[VisibleIf("UseShakeFalloff")]
		public Vector3 MinAmplitude   {   set   {   minAmplitude = value;   }   }
		
		[Category("Shake")]
		[VisibleIf("UseShakeFalloff")]
		public float MinAmplitudeDistance   {   set   {   minAmplitudeDistance = value;   }   }
		
		[Category("Shake")]
		[VisibleIf("UseShakeFalloff")]
		public Vector3 MaxAmplitude   {   set   {   maxAmplitude = value;   }   }
		
		[Category("Shake")]
		[VisibleIf("UseShakeFalloff")]
		public float MaxAmplitudeDistance   {   set   {   maxAmplitudeDistance = value;   }   }
		
		[Category("Shake")]
		public Vector3 Frequency   {   set   {   frequency = value;   }   }
		
		[Category("ShakeRotation")]
		public float YawPitchAmplitude   {   set   {   yawPitchAmplitude = value;   }   }
		
		[Category("ShakeRotation")]
		public float RollAmplitude   {   set   {   rollAmplitude = value;   }   }
		
		[Category("ShakeRotation")]
		public float RotationFrequency   {   set   {   rotationFrequency = value;   }   }
		
		public Time Duration   {   set   {   duration = value;   }   }
		public bool RandomizeAmplitude   {   set   {   randomizeAmplitude = value;   }   }

		bool useShakeFalloff;
		Vector3 amplitude;
		Vector3 minAmplitude;
		float minAmplitudeDistance;
		Vector3 maxAmplitude;
		float maxAmplitudeDistance;
		Vector3 frequency;
		float yawPitchAmplitude;
		float rollAmplitude;
		float rotationFrequency;
		Time duration;
		bool randomizeAmplitude;

		/// <summary>
		/// Cache for the camera component, filled by the Camera getter.
		/// </summary>
		TopDownCameraComponent camera;

		public TopDownCameraComponent Camera
		{
			get { 
				// Searches World.Root on first access and caches the result; later calls reuse it
				// while it is non-null.
				return camera != null ? camera : camera = World.Root.GetComponent<TopDownCameraComponent>(true); 
			}
		}

		[Scriptable]
		public void Shake()
		{
			Vector3 varyingAmplitudeScales = Vector3.One;
			float varyingRotationScale = 1.0f;
			
			if (randomizeAmplitude)
			{
				// Each factor is NextFloat * 2 - 1, so a draw of 0.75 gives 0.5 and a draw of 0.25
				// gives -0.5, which flips that axis's sign.
				varyingAmplitudeScales = new Vector3((GameRandom.NonDeterministic.NextFloat * 2.0f - 1.0f), (GameRandom.NonDeterministic.NextFloat * 2.0f - 1.0f), (GameRandom.NonDeterministic.NextFloat * 2.0f - 1.0f));
				varyingRotationScale = (GameRandom.NonDeterministic.NextFloat * 2.0f - 1.0f);
			}
			
			// With falloff on, this plain shake uses the max amplitude and applies no distance
			// scaling.
			Vector3 amplitudeToUse = useShakeFalloff ? maxAmplitude : amplitude;
			Vector3 frequencyToUse = frequency;
			// Rotation amplitude is base * (1 + scale). Without randomization the scale is 1, so a
			// yaw/pitch of 2 becomes 4; a random scale of -0.5 turns 2 into 1.
			float yawPitchAmplitudeToUse = yawPitchAmplitude + (yawPitchAmplitude * varyingRotationScale);
			float yawPitchFrequencyToUse = rotationFrequency; 
			float rollAmplitudeToUse = rollAmplitude + (rollAmplitude * varyingRotationScale);
			float rollFrequencyToUse = rotationFrequency;
			// A null duration falls back to World.TotalTime.
			Time durationToUse = duration != null ? duration : World.TotalTime;

			Camera.SetShake(amplitudeToUse * varyingAmplitudeScales, frequencyToUse,
				yawPitchAmplitudeToUse, yawPitchFrequencyToUse,
				rollAmplitudeToUse, rollFrequencyToUse,
				durationToUse);
		}
		
		[Scriptable]
		public void ShakeRotation()
		{
			Vector3 varyingAmplitudeScales = Vector3.One;
			float varyingRotationScale = 1.0f;
			
			if (randomizeAmplitude)
			{
				varyingAmplitudeScales = new Vector3((GameRandom.NonDeterministic.NextFloat * 2.0f - 1.0f), (GameRandom.NonDeterministic.NextFloat * 2.0f - 1.0f), (GameRandom.NonDeterministic.NextFloat * 2.0f - 1.0f));
				varyingRotationScale = (GameRandom.NonDeterministic.NextFloat * 2.0f - 1.0f);
			}
			
			// Translation amplitude and frequency are zero, so only rotation shakes and the random
			// axis scales have no effect.
			Vector3 amplitudeToUse = Vector3.Zero;
			Vector3 frequencyToUse = Vector3.Zero;
			float yawPitchAmplitudeToUse = yawPitchAmplitude + (yawPitchAmplitude * varyingRotationScale);
			float yawPitchFrequencyToUse = rotationFrequency; 
			float rollAmplitudeToUse = rollAmplitude + (rollAmplitude * varyingRotationScale);
			float rollFrequencyToUse = rotationFrequency;
			Time durationToUse = duration != null ? duration : World.TotalTime;

			Camera.SetShake(amplitudeToUse * varyingAmplitudeScales, frequencyToUse,
				yawPitchAmplitudeToUse, yawPitchFrequencyToUse,
				rollAmplitudeToUse, rollFrequencyToUse,
				durationToUse);
		}
		
		[Scriptable]
		public void ShakeWithFalloff(Vector3 origin)
		{
			// This method does no randomization; the camera receives both amplitude bounds with
			// their distances, plus the origin.
			Vector3 amplitudeToUse = useShakeFalloff ? maxAmplitude : amplitude;
			Vector3 frequencyToUse = frequency;
			Time durationToUse = duration != null ? duration : World.TotalTime;

			Camera.SetShakeWithFalloff(
				amplitudeToUse, frequencyToUse, origin,
				minAmplitudeDistance, minAmplitude,
				maxAmplitude, maxAmplitudeDistance,
				durationToUse);
		}
	}
}
