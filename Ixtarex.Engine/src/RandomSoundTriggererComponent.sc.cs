using System;
using System.Collections.Generic;
using System.Linq;
using static Ixtarex.Engine.Math;
using Ixtarex.Util;
using Ixtarex.Templates;
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Ixtarex.Engine
{
	/// <summary>
	/// Random sound player
	/// </summary>
	[Component("Audio/Random sound triggerer", false)]
	[KeepInHeadlessMode(false)]
	public class RandomSoundTriggererComponent : Component
	{
		/// <summary>
		/// Only used when testing this component in editor
		/// </summary>
		[Browsable(false)]
		[TemplateIgnore(true)]
		public GameObject FollowGameObject
		{
			// Used as the point whose XZ distance to the hearing position is measured. Must be set
			// before OnUpdate runs.
			set
			{
				followGameObject = value; 
			}
		}

		/// <summary>
		/// Distance from target under which the random sounds can be played
		/// </summary>
		[Radius]
		public float Radius { set { radius = value; radiusSQ = value * value; } }

		/// <summary>
		/// Minimum delay between sounds
		/// </summary>
		public float DelayMin
		{
			set
			{
				delayMin = value;
				// Keeps delayMin <= delayMax so rand.Float gets an ordered range. Raising the
				// minimum above the maximum pulls the maximum up with it.
				if( delayMin > delayMax ) delayMax = value;
			}
		}
		
		/// <summary>
		/// Maximum delay between sounds
		/// </summary>
		public float DelayMax
		{
			set
			{
				delayMax = value;
				// This mirrors DelayMin: lowering the maximum below the minimum pulls the minimum
				// down.
				if( delayMin > delayMax ) delayMin = value;
			}
		}

		/// <summary>
		/// Next X sounds will be different to the previous ones
		/// </summary>
		public int NoRepeatCount
		{ 
			set
			{ 
				noRepeatCount = value;
				// Changing the count also forgets which sounds were played recently.
				noRepeatSounds = new Queue<SoundToTrigger>();
			}
		}

		/// <summary>
		/// Sounds to trigger
		/// </summary>
		public List<SoundToTrigger> Sounds
		{ 
			set
			{ 
				sounds = value;
				readyToPlaySounds = new List<SoundToTrigger>();
			}
		}

		/// <summary>
		/// The first sound waits its delay like the next ones.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void OnStart()
		{
			rand = new Random();
			if( noRepeatSounds == null )
				noRepeatSounds = new Queue<SoundToTrigger>();
			waitingTime = rand.Float( delayMin, delayMax );
			waiting = true;
		}

		public override void OnDeactivate()
		{
		}

		public override void OnStop()
		{

		}

		public override void OnUpdate()
		{
			// Distances are compared squared on the XZ plane, so height is ignored. radiusSQ is
			// kept by the Radius setter.
			isInsideRadius = HearingDistanceSquared() < radiusSQ;

			// waiting is set only by Emitter_Disposed. While the listener is outside the radius
			// the countdown pauses rather than resets.
			if( waiting && isInsideRadius )
			{
				waitingTime -= World.DeltaTime.Seconds;
				if( waitingTime < 0.0f )
				{
					// The next countdown starts once the played emitter is disposed, or at once if
					// nothing was played.
					waiting = false;
					PlayNext();
				}
			}
		}

		/// <summary>
		/// Play next sound
		/// </summary>
		private void PlayNext()
		{
			readyToPlaySounds.Clear();

			float distSQ = HearingDistanceSquared();

			// Make list of sounds that are not forbidden to play because no-repeat
			bool IsValidSound( SoundToTrigger st )
			{
				// The band includes DistanceMin and excludes DistanceMax, compared squared. For
				// example, 2 and 10 accept distSQ from 4 up to but not including 100.
				return st.DistanceMin * st.DistanceMin <= distSQ && st.DistanceMax * st.DistanceMax > distSQ && !noRepeatSounds.Contains( st );
			}
			sounds.Where( IsValidSound ).CopyTo( readyToPlaySounds );

			//Drop the no-repeat forbidden
			if( readyToPlaySounds.Count == 0 && sounds.Count > 0 )
			{
				// Every in-range sound was excluded by no-repeat, so the history is cleared and
				// only the distance band is used. The list stays empty if nothing is in range.
				noRepeatSounds.Clear();
				sounds.Where( st => st.DistanceMin * st.DistanceMin <= distSQ && st.DistanceMax * st.DistanceMax > distSQ ).CopyTo( readyToPlaySounds );
			}

			// Chose randomly a sounds to be played in the latest list created
			int totalProb = 0;
			int probIndex = 0;
			foreach( SoundToTrigger tp in readyToPlaySounds )
				totalProb += tp.ProbabilityWeight;

			SoundEmitter emitter = null;
			// Each sound owns a run of values as long as its weight. Weights 1 and 3 give a total
			// of 4, and result 0 picks the first while 1 to 3 pick the second.
			int randomResult = rand.Int( totalProb );
			foreach( SoundToTrigger tp in readyToPlaySounds )
			{
				probIndex += tp.ProbabilityWeight;
				if( randomResult < probIndex )
				{
					emitter = new SoundEmitter( World, new SoundEmitter.EmitterCreationToken(), tp.Label, followGameObject.WorldPosition );
					noRepeatSounds.Enqueue( tp );
					// Oldest entries leave first. A count of 0 keeps the history empty after each
					// pick.
					while( noRepeatSounds.Count > noRepeatCount )
						noRepeatSounds.Dequeue();
					break;
				}
			}

			// emitter is null when nothing was picked, and Play then starts a new delay.
			Play( emitter );
		}

		/// <summary>
		/// Play sound
		/// </summary>
		private void Play( SoundEmitter emitter )
		{
			if( emitter == null )
			{
				Emitter_Disposed( null );
				return;
			}

			emitter.Volume = 1.0f;
			emitter.Loop = 0;

			// Removing before adding keeps a single handler if the same emitter is handed out
			// again. The emitter goes when its sound stops, which starts the next delay.
			emitter.Disposed -= Emitter_Disposed;
			emitter.Disposed += Emitter_Disposed;
			emitter.DisposeOnStop = true;
			emitter.Play();
		}

		private void Emitter_Disposed( SoundEmitter emitter )
		{
			// A fresh delay is drawn each time a played sound ends.
			waitingTime = rand.Float( delayMin, delayMax );
			waiting = true;
		}

		/// <summary>
		/// The squared distance, on the XZ plane, from the sound listener to the followed object;
		/// with no listener nothing is within hearing.
		/// </summary>
		float HearingDistanceSquared()
		{
			var listener = World.CurrentSoundListener;
			if( listener == null )
				return float.MaxValue;
			Vector3 offset = listener.GameObject.WorldPosition - followGameObject.WorldPosition;
			return offset.X * offset.X + offset.Z * offset.Z;
		}

		public class SoundToTrigger
		{			
			[Sound]

			public string Label
			{
				get
				{
					return label;
				}
				set
				{
					label = value;
				}
			}
			
			public float DistanceMin
			{ 
				get
				{
					return distanceMin;
				}
				set
				{ 
					distanceMin = value; 
				}
			}
			
			public float DistanceMax
			{ 
				get
				{
					return distanceMax;
				}
				set
				{ 
					distanceMax = value; 
				}
			}

			public int ProbabilityWeight
			{
				get
				{
					return probabilityWeight;
				}
				set
				{
					probabilityWeight = value;
				}
			}

			string label;
			float distanceMin;
			float distanceMax;
			int probabilityWeight;
		}

		GameObject followGameObject;

		float radius;
		float delayMin;
		float delayMax;
		int noRepeatCount;

		List<SoundToTrigger> sounds;

		Random rand;
		float radiusSQ;
		bool isInsideRadius;
		float waitingTime;
		bool waiting = false;

		Queue<SoundToTrigger> noRepeatSounds;
		List<SoundToTrigger> readyToPlaySounds;

	}

	/// <summary>
	/// The draws the random sound triggerer makes from its Random: a sound's weight slot and a delay.
	/// </summary>
	internal static class RandomExtensions
	{
		/// <summary>
		/// A value in [0, upperBound).
		/// </summary>
		public static int Int( this Random random, int upperBound )
		{
			return random.Next( upperBound );
		}

		/// <summary>
		/// A value in [min, max).
		/// </summary>
		public static float Float( this Random random, float min, float max )
		{
			return min + (float)random.NextDouble() * ( max - min );
		}
	}


}
