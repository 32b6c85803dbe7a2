/*
 * Keeps a pool of 100 copies of a template file and enables them one at a time, at random spawn
 * positions, on a per-update timer. The spawner fills the pool in OnStart. When generateHolder is
 * set, it also creates 100 child objects, each with a SpawnPosition bound to the pool entry of the
 * same index. Its OnUpdate picks one position when the timer fills and calls Spawn, which enables
 * that entry and marks it used. The position's own OnUpdate later calls Kill to reset, disable and
 * free the entry, and the isUsed flag is the state both sides share.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Graphics;
using Ixtarex.Engine.Physics;
using Ixtarex.Engine.UI;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	/// <summary>
	/// One pool slot: the instantiated object, plus a flag that is true between Spawn and Kill so
	/// that a second Spawn cannot reuse the slot.
	/// </summary>
	public class ObjectToSpawn
	{
		public GameObject obj;
		public bool isUsed;
	}
	[Component("VFX/Spawner", false)]
	public class SpawnerComponent : Component, IFastAccess
	{
		private string spawnPath;
		private float destructionTime;
		private float spawnFrequency;
		private float frequencyRandomFactor;
		private bool generateHolders;
		private bool visualizeEnabled;
		/// <summary>
		/// Filled only in OnStart and only when generateHolders is true; if it stays empty,
		/// OnUpdate never spawns anything.
		/// </summary>
		public List<SpawnPosition> spawnPositions;
		public string name;
		public ObjectToSpawn[] objectsToSpawn;
		private float timer;
		private float offsetFreq;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		[Category("002.Spawning")]
		[FileName("*.tx", "*.*")]
		public string path
		{
			set { this.spawnPath = value; }
		}
		public float timeBeforeDestruction
		{
			set { this.destructionTime = value; }
		}
		public float frequency
		{
			set { this.spawnFrequency = value; }
		}
		public float randomizeFrequencyFactor
		{
			set { this.frequencyRandomFactor = value; }
		}
		[Category("001.Helpers")]
		public bool generateHolder
		{
			set { this.generateHolders = value; }
		}
		[Category("001.Helpers")]
		public bool visualize
		{
			set { this.visualizeEnabled = value; }
		}

		public override void OnStart()
		{
			this.timer = 0f;
			this.spawnPositions = new List<SpawnPosition>();
			// Fixed pool of 100 preloaded copies of spawnPath, each instantiated under its own
			// holder object.
			this.objectsToSpawn = new ObjectToSpawn[100];
			for (int i = 0; i < 100; i++)
			{
				this.objectsToSpawn[i] = new ObjectToSpawn();
				this.objectsToSpawn[i].obj = new GameObject("SpawnHolder_" + i + "_" + this.spawnPath);
				string file = GameApplication.FindDataFile(this.spawnPath);
				// When FindDataFile finds nothing, the holder stays an empty GameObject, and Spawn
				// will still enable it.
				if (file != null)
				{
					using (var stream = System.IO.File.OpenRead(file))
						World.Instantiate(World.ReadTemplate(stream, file), this.objectsToSpawn[i].obj);
				}
			}
			if (this.generateHolders)
			{
				for (int j = 0; j < 100; j++)
				{
					GameObject gameObject = new GameObject("holder_" + j);
					gameObject.Parent = base.GameObject;
					SpawnPosition spawnPosition = gameObject.AddComponent<SpawnPosition>();
					spawnPosition.objToSpawn = this.objectsToSpawn[j];
					this.spawnPositions.Add(spawnPosition);
				}
			}
			// The random offset is fixed once per start: with frequency 0.1 and factor 0.5,
			// offsetFreq lies between -0.05 and 0.05 when NextFloat falls in [0, 1).
			this.offsetFreq = this.spawnFrequency * this.frequencyRandomFactor * (GameRandom.NonDeterministic.NextFloat * 2f - 1f);
		}
		public override void OnUpdate()
		{
			// The timer grows by a fixed amount per update, not by elapsed time, so the spawn rate
			// follows the frame rate: with frequency 0.25 and no offset, a spawn is tried every
			// fourth update.
			this.timer += this.spawnFrequency + this.offsetFreq;
			if (this.timer >= 1f)
			{
				// Resetting to zero, rather than subtracting 1, drops any overshoot.
				this.timer = 0f;
				if (this.spawnPositions.Count > 0)
				{
					SpawnPosition spawnPosition = this.spawnPositions[GameRandom.NonDeterministic.Next(0, this.spawnPositions.Count)];
					if (spawnPosition != null)
					{
						// If the chosen entry is still in use, Spawn returns without effect; the
						// timer has already been reset, so this tick is lost.
						spawnPosition.Spawn(this.destructionTime);
					}
				}
			}
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			// The level groups properties by editor category and the token picks the property.
			// Values are cast directly, so a value of the wrong type throws, and unknown pairs are
			// ignored.
			switch (level)
			{
				case 0:
					switch (token)
					{
						case 1:
							this.path = (string)value;
							break;
						case 2:
							this.timeBeforeDestruction = (float)value;
							break;
						case 3:
							this.frequency = (float)value;
							break;
						case 4:
							this.randomizeFrequencyFactor = (float)value;
							break;
					}
					break;
				case 1:
					switch (token)
					{
						case 5:
							this.generateHolder = (bool)value;
							break;
						case 6:
							this.visualize = (bool)value;
							break;
					}
					break;
			}
		}
	}
	[Component("VFX/SpawnPosition", false)]
	public class SpawnPosition : Component, IFastAccess
	{
		private bool usesVolume;
		public ObjectToSpawn objToSpawn;
		private float timer;
		private float lifetime;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		public bool useVolume
		{
			set { this.usesVolume = value; }
		}
		/// <summary>
		/// objToSpawn must be set before the first call. Returns at once if the entry is already
		/// active or has no object; otherwise it starts a new lifetime of time seconds.
		/// </summary>
		public void Spawn(float time)
		{
			if (this.objToSpawn.isUsed)
			{
				return;
			}
			if (this.objToSpawn.obj == null)
			{
				return;
			}
			this.objToSpawn.obj.Enabled = true;
			this.objToSpawn.isUsed = true;
			this.timer = 0f;
			this.lifetime = time;
		}
		/// <summary>
		/// Does nothing when no entry is bound.
		/// </summary>
		public void Kill()
		{
			if (this.objToSpawn != null)
			{
				this.objToSpawn.isUsed = false;
				this.objToSpawn.obj.Reset();
				this.objToSpawn.obj.Enabled = false;
				this.timer = 0f;
			}
		}
		public override void OnUpdate()
		{
			// The timer runs even while the entry is inactive, and lifetime starts at 0. Once the
			// timer passes lifetime, Kill runs on every update, resetting and disabling the idle
			// object each time until Spawn zeroes the timer again.
			this.timer += World.DeltaTime;
			if (this.timer > this.lifetime)
			{
				this.Kill();
			}
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (level)
			{
				case 0:
					switch (token)
					{
						case 1:
							this.useVolume = (bool)value;
							break;
					}
					break;
			}
		}
	}
}
