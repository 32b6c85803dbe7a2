/*
 * Records one application of a buff: when it began, its optional duration and who applied it. It
 * also keeps that applier's character and pre-combat stats, as found at construction, and an
 * optional removal callback. Only RemainingTime changes afterwards, counted down by Update; a null
 * RemainingTime is never counted.
 */
using Ixtarex.Engine;
using System;
using Game;
using Ixtarex.Util;

namespace Game
{
	public class BuffInstance
	{
		private GameObject affecter;

		private CharacterComponent affecterCharacter;

		private Stats affecterCharacterPreCombatStats;

		private BuffInstance.BuffInstanceRemovalDelegate onRemove;

		public EventHandler<DamageReceivedEventArgs> AffecterDeathMonitor;

		public Ixtarex.Engine.Time Timestamp
		{
			get;
			private set;
		}

		/// <summary>
		/// Null when the instance was created without a duration, the constructor's default.
		/// </summary>
		public Ixtarex.Engine.Time? Duration
		{
			get;
			private set;
		}

		public GameObject Affecter
		{
			get
			{
				return this.affecter;
			}
			private set
			{
				this.affecter = value;
			}
		}

		public CharacterComponent AffecterCharacter
		{
			get
			{
				return this.affecterCharacter;
			}
			private set
			{
				this.affecterCharacter = value;
			}
		}

		public Stats AffecterCharacterPreCombatStats
		{
			get
			{
				return this.affecterCharacterPreCombatStats;
			}
			private set
			{
				this.affecterCharacterPreCombatStats = value;
			}
		}

		[SerializeIgnore]
		internal BuffInstance.BuffInstanceRemovalDelegate OnRemove
		{
			get
			{
				return this.onRemove;
			}
			private set
			{
				this.onRemove = value;
			}
		}

		public Ixtarex.Engine.Time? RemainingTime
		{
			get;
			set;
		}

		/// <summary>
		/// True for an instance received from another peer (the owner runs it; here it is only
		/// shown).
		/// </summary>
		public bool IsRemote
		{
			get;
			internal set;
		}

		/// <summary>
		/// Counts the remaining time down by the frame time, stopping at zero.
		/// </summary>
		internal void Update(Ixtarex.Engine.Time deltaTime)
		{
			if (this.RemainingTime.HasValue)
			{
				// With 0.5 left and a frame of 0.8, the result is 0, not -0.3.
				this.RemainingTime = System.Math.Max(0f, this.RemainingTime.Value - deltaTime);
			}
		}

		internal BuffInstance(Ixtarex.Engine.Time timestamp, Ixtarex.Engine.Time? duration = null, GameObject affecter = null, BuffInstance.BuffInstanceRemovalDelegate onRemove = null)
		{
			this.Timestamp = timestamp;
			this.Duration = duration;
			this.Affecter = affecter;
			this.AffecterCharacter = ((this.affecter != null) ? this.affecter.GetComponent<CharacterComponent>() : null);
			// Falls back to a new empty Stats when the affecter, its character, its stats or the
			// pre-combat level is missing, so this property is never null after this constructor.
			this.AffecterCharacterPreCombatStats = ((this.affecterCharacter != null && this.affecterCharacter.Stats != null && this.affecterCharacter.Stats.CalculatedStats != null && this.affecterCharacter.Stats.CalculatedStats[(int)CalculatedStatLevel.PreCombat] != null) ? this.affecterCharacter.Stats.CalculatedStats[(int)CalculatedStatLevel.PreCombat] : new Stats());
			this.OnRemove = onRemove;
		}

		private BuffInstance()
		{
		}

		/// <summary>
		/// Receives the affected object and the buff's data.
		/// </summary>
		internal delegate void BuffInstanceRemovalDelegate(GameObject affectedObject, BuffData buffData);
	}
}
