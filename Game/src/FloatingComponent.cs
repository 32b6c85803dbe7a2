/*
 * Moves and turns an object along per-axis sine waves, either as an editor preview or during play.
 * Both update paths repeat the same steps: take the ratio of elapsed time to the sibling particle
 * system's lifetime, optionally twist the local rotation by a lag scaled by that ratio, add a sine
 * offset in the local frame to the position, then apply a sine-driven rotation. The editor path
 * runs its own clock only while previewing, and the play path reads the world's total time. A
 * static flag shared by every instance decides which objects animate at all.
 */
using System;
using Ixtarex.Engine;
using Ixtarex.Util;
using CategoryAttribute = System.ComponentModel.CategoryAttribute;
using Math = System.Math;

namespace Game
{
	class FloatingComponent : Component
	{
		[Category("000.Priority")]
		public bool important;
		/// <summary>
		/// Shared by all instances: a component runs only when its own important flag equals this
		/// value, so with the default false only non-important components animate.
		/// </summary>
		static public bool ImportantOnly = false;
		
		[Category("001.Translation")]
		public GameObject.Space space;
		[Category("001.Translation")]
		public Vector3 phase;
		[Category("001.Translation")]
		public Vector3 frequency;
		[Category("001.Translation")]
		public Vector3 amplitude;

		[Category("002.Rotation")]
		public Vector3 rotationIntensity;
		[Category("002.Rotation")]
		public bool enableRotationPhaseLag;
		[Category("002.Rotation")]
		[EnabledIf("enableRotationPhaseLag")]
		public Vector3 rotationPhaseLag;

		[Category("003.Randomization")]
		public bool enableRandom;
		[Category("003.Randomization")]
		[EnabledIf("enableRandom")]
		public float phaseRandomization;

		/// <summary>
		/// Set and cleared by the two verbs below; their VisibleIf strings name this field and the
		/// notpreviewing property, so those names must stay in step.
		/// </summary>
		private bool previewing = false;
		/// <summary>
		/// Seconds fed into every sine; the editor path accumulates it, the play path overwrites it
		/// and OnStart resets it, while stopping a preview leaves it as is, so the next preview
		/// resumes from there.
		/// </summary>
		private float time = 0;
	
		[Verb("Preview")]
		[VisibleIf("notpreviewing")]
		public void StartPreview()
		{
			previewing = true;
		}
		[Verb("Cancel")]
		[VisibleIf("previewing")]
		public void StopPreview()
		{
			previewing = false;
		}

		private bool notpreviewing { get { return !previewing; } }
	
		public override void OnEditorUpdate()
		{
			if (!previewing || important != ImportantOnly)
			{
				return;
			}
			time += World.DeltaTime.Seconds;
			// With a lifetime of 2 and time 1, ratio is 0.5, so a lag of (30, 0, 0) turns 15 about
			// the right axis in this frame, on top of earlier frames.
			float ratio = time / GameObject.GetComponent<ParticleSystemComponent>().Lifetime;

			Vector3 random;
			// Redrawn every frame in [0, phaseRandomization) for each axis, so the phase jitters
			// from frame to frame instead of holding one offset.
			random.X = enableRandom ? (float)randomizer.NextDouble() * phaseRandomization : 0;
			random.Y = enableRandom ? (float)randomizer.NextDouble() * phaseRandomization : 0;
			random.Z = enableRandom ? (float)randomizer.NextDouble() * phaseRandomization : 0;

			if (enableRotationPhaseLag)
			{
				float rx = rotationPhaseLag.X * ratio;
				float ry = rotationPhaseLag.Y * ratio;
				float rz = rotationPhaseLag.Z * ratio;

				// Rotates the local rotation itself. Each step turns around an axis of the frame
				// already rotated by the step before, in x, y, z order.
				Quaternion convert = GameObject.LocalRotation;
				convert = Quaternion.FromAngleAxis(rx, convert * Vector3.Right) * convert;
				convert = Quaternion.FromAngleAxis(ry, convert * Vector3.Up) * convert;
				convert = Quaternion.FromAngleAxis(rz, convert * Vector3.Front) * convert;

				GameObject.LocalRotation = convert;
			}

			Vector3 vect;
			vect.X = amplitude.X * (float)Math.Sin((time + phase.X + random.X) * frequency.X);
			vect.Y = amplitude.Y * (float)Math.Sin((time + phase.Y + random.Y) * frequency.Y);
			vect.Z = amplitude.Z * (float)Math.Sin((time + phase.Z + random.Z) * frequency.Z);
			
			// Added, not assigned, so each frame's value moves the object further: amplitude.Y
			// 0.1, frequency.Y 2 and time 0.25 with no phase give 0.1 × sin(0.5) ≈ 0.048 along the
			// rotated up axis.
			GameObject.LocalPosition += GameObject.LocalRotation * vect;

			// Reuses the translation's phase and frequency, so turning and moving stay in step and
			// only the scale differs.
			vect.X = rotationIntensity.X * (float)Math.Sin((time + phase.X + random.X) * frequency.X);
			vect.Y = rotationIntensity.Y * (float)Math.Sin((time + phase.Y + random.Y) * frequency.Y);
			vect.Z = rotationIntensity.Z * (float)Math.Sin((time + phase.Z + random.Z) * frequency.Z);
			
			Quaternion quat;
			// Built z first, then y, then x, about axes of the local rotation after any phase lag. The
			// result is applied on top of the current rotation.
			quat = Quaternion.FromAngleAxis(vect.Z, GameObject.LocalRotation * Vector3.Front);
			quat = Quaternion.FromAngleAxis(vect.Y, GameObject.LocalRotation * Vector3.Up) * quat;
			quat = Quaternion.FromAngleAxis(vect.X, GameObject.LocalRotation * Vector3.Right) * quat;

			GameObject.LocalRotation = quat * GameObject.LocalRotation;
		}
	
		public override void OnStart()
		{
			time = 0;
		}

		static Random randomizer = new Random();

		public override void OnUpdate()
		{
			// Skips the frame where total time is still zero, and components filtered out by
			// ImportantOnly.
			if (World.TotalTime == 0 || important != ImportantOnly)
				return;

			// Follows the world clock directly, so no per-frame delta is accumulated here.
			time = World.TotalTime.Seconds;
			float ratio = time / GameObject.GetComponent<ParticleSystemComponent>().Lifetime;

			Vector3 random;
			random.X = enableRandom ? (float)randomizer.NextDouble() * phaseRandomization : 0;
			random.Y = enableRandom ? (float)randomizer.NextDouble() * phaseRandomization : 0;
			random.Z = enableRandom ? (float)randomizer.NextDouble() * phaseRandomization : 0;

			if (enableRotationPhaseLag)
			{
				float rx = rotationPhaseLag.X * ratio;
				float ry = rotationPhaseLag.Y * ratio;
				float rz = rotationPhaseLag.Z * ratio;

				Quaternion convert = GameObject.LocalRotation;
				convert = Quaternion.FromAngleAxis(rx, convert * Vector3.Right) * convert;
				convert = Quaternion.FromAngleAxis(ry, convert * Vector3.Up) * convert;
				convert = Quaternion.FromAngleAxis(rz, convert * Vector3.Front) * convert;

				GameObject.LocalRotation = convert;
			}

			Vector3 vect;
			vect.X = amplitude.X * (float)Math.Sin((time + phase.X + random.X) * frequency.X);
			vect.Y = amplitude.Y * (float)Math.Sin((time + phase.Y + random.Y) * frequency.Y);
			vect.Z = amplitude.Z * (float)Math.Sin((time + phase.Z + random.Z) * frequency.Z);

			GameObject.LocalPosition += GameObject.LocalRotation * vect;

			vect.X = rotationIntensity.X * (float)Math.Sin((time + phase.X + random.X) * frequency.X);
			vect.Y = rotationIntensity.Y * (float)Math.Sin((time + phase.Y + random.Y) * frequency.Y);
			vect.Z = rotationIntensity.Z * (float)Math.Sin((time + phase.Z + random.Z) * frequency.Z);

			Quaternion quat;
			quat = Quaternion.FromAngleAxis(vect.Z, GameObject.LocalRotation * Vector3.Front);
			quat = Quaternion.FromAngleAxis(vect.Y, GameObject.LocalRotation * Vector3.Up) * quat;
			quat = Quaternion.FromAngleAxis(vect.X, GameObject.LocalRotation * Vector3.Right) * quat;

			GameObject.LocalRotation = quat * GameObject.LocalRotation;
		}
	}
}
