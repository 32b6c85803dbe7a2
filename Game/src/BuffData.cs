using System;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using Game;

namespace Game
{
	/// <summary>
	/// Buff definition keyed by Id. Properties are set-only and filled in when the data is loaded.
	/// </summary>
	public class BuffData : IHasId<string>
	{
		private string id;

		private string category;

		private BuffType type;

		private StackingType stackingType;

		private CharacterType affectedCharacterTypeFlag;

		private bool isInternal;

		private string opposite;

		private bool characterSpecific;

		private bool needAliveAffecter;

		private bool resistDeath;

		private bool transferedToKiller;

		private CharacterType validKillerTransferCharacterType;

		private int? maximumNumberOfStacks;

		private List<StatValue> affectedStats;

		private string icon;

		private string displayLocId;

		private bool vfxByElement;

		private bool useAffecterElement;

		private string vfxTemplate;

		private string vfxQueue;

		private int? vfxPriority;

		private bool vfxForceDisplay;

		private bool vfxScaleWithAffectedObject;

		private bool vfxFireAndForget;

		private int vfxNumberOfInstancesToPrePool;

		private string sfxLabel;

		private float? defaultDuration;

		private string subCategory;

		/// <summary>
		/// The group the buff is listed under in the buff studio; empty for none.
		/// </summary>
		public string SubCategory
		{
			get { return subCategory; }
			set { subCategory = value; }
		}

		private BuffRarity rarity;

		/// <summary>
		/// How rare the buff is (the table's Rarity column; None when not given). A character keeps
		/// at most one legendary shield.
		/// </summary>
		public BuffRarity Rarity
		{
			get { return rarity; }
			set { rarity = value; }
		}

		public enum BuffRarity
		{
			None,
			Legendary,
		}

		/// <summary>
		/// The buff of this table row: its id, then each column from firstColumn on setting the
		/// property of its name. The buffs read so far are passed in; an id already among them is
		/// reported.
		/// </summary>
		public static BuffData Parse(string id, Database.Table table, int row, int firstColumn, List<BuffData> buffs)
		{
			if (buffs.Exists(buff => buff.Id == id))
				Ixtarex.Log.Warning(String.Format("Buff '{0}' is defined more than once.", id));
			BuffData data = new BuffData();
			data.Id = id;
			DataRowReader.SetProperties(data, table, row, firstColumn);
			return data;
		}

		/// <summary>
		/// The buff of this row of a one-table database (its first table).
		/// </summary>
		public static BuffData Parse(string id, Database database, int row, int firstColumn, List<BuffData> buffs)
		{
			return Parse(id, database.Tables.Values.FirstOrDefault() ?? new Database.Table(), row, firstColumn, buffs);
		}

		public string Id
		{
			get { return id; }
			set
			{
				this.id = value;
			}
		}

		public string Category
		{
			get { return category; }
			set
			{
				this.category = value;
			}
		}

		public BuffType Type
		{
			get { return type; }
			set
			{
				this.type = value;
			}
		}

		private BuffFlags flags;

		/// <summary>
		/// What the buff does besides its stats (the table's Flags column): Disable for crowd control.
		/// </summary>
		public BuffFlags Flags
		{
			get { return flags; }
			set { this.flags = value; }
		}

		/// <summary>
		/// True for the debuff kinds: Debuff, PassiveDebuff and LegendaryDebuff.
		/// </summary>
		public bool IsDebuff
		{
			get { return (this.type & (BuffType.Debuff | BuffType.PassiveDebuff | BuffType.LegendaryDebuff)) != 0; }
		}

		public StackingType StackingType
		{
			get { return stackingType; }
			set
			{
				this.stackingType = value;
			}
		}

		public CharacterType AffectedCharacterTypeFlag
		{
			get { return affectedCharacterTypeFlag; }
			set
			{
				this.affectedCharacterTypeFlag = value;
			}
		}

		public bool Internal
		{
			get { return isInternal; }
			set
			{
				this.isInternal = value;
			}
		}

		public string Opposite
		{
			get { return opposite; }
			set
			{
				this.opposite = value;
			}
		}

		public bool CharacterSpecific
		{
			get { return characterSpecific; }
			set
			{
				this.characterSpecific = value;
			}
		}

		public bool NeedAliveAffecter
		{
			get { return needAliveAffecter; }
			set
			{
				this.needAliveAffecter = value;
			}
		}

		public bool ResistDeath
		{
			get { return resistDeath; }
			set
			{
				this.resistDeath = value;
			}
		}

		/// <summary>
		/// Set when the buff no longer resists death but resists damage until it is removed (a
		/// permanent buff after its first application).
		/// </summary>
		[Ixtarex.Templates.TemplateIgnore(true)]
		public bool DamageResistForBuffRemoval { get; set; }

		public bool TransferedToKiller
		{
			get { return transferedToKiller; }
			set
			{
				this.transferedToKiller = value;
			}
		}

		public CharacterType ValidKillerTransferCharacterType
		{
			get { return validKillerTransferCharacterType; }
			set
			{
				this.validKillerTransferCharacterType = value;
			}
		}

		/// <summary>
		/// Null means no maximum number of stacks was given.
		/// </summary>
		public int? MaximumNumberOfStacks
		{
			get { return maximumNumberOfStacks; }
			set
			{
				this.maximumNumberOfStacks = value;
			}
		}

		public List<StatValue> AffectedStats
		{
			get { return affectedStats; }
			set
			{
				this.affectedStats = value;
			}
		}

		public string Icon
		{
			get { return icon; }
			set
			{
				this.icon = value;
			}
		}

		public string DisplayLocId
		{
			get { return displayLocId; }
			set
			{
				this.displayLocId = value;
			}
		}

		public bool VFXByElement
		{
			get { return vfxByElement; }
			set
			{
				this.vfxByElement = value;
			}
		}

		public bool UseAffecterElement
		{
			get { return useAffecterElement; }
			set
			{
				this.useAffecterElement = value;
			}
		}

		/// <summary>
		/// The attribute refers to VFXNumberOfInstancesToPrePool by name, so renaming that property
		/// means updating these strings.
		/// </summary>
		[PrePoolDynamic("VFXNumberOfInstancesToPrePool", "VFXNumberOfInstancesToPrePool", null, false)]
		public string VFXTemplate
		{
			get { return vfxTemplate; }
			set
			{
				this.vfxTemplate = value;
			}
		}

		public string VFXQueue
		{
			get { return vfxQueue; }
			set
			{
				this.vfxQueue = value;
			}
		}

		public int? VFXPriority
		{
			get { return vfxPriority; }
			set
			{
				this.vfxPriority = value;
			}
		}

		public bool VFXForceDisplay
		{
			get { return vfxForceDisplay; }
			set
			{
				this.vfxForceDisplay = value;
			}
		}

		public bool VFXScaleWithAffectedObject
		{
			get { return vfxScaleWithAffectedObject; }
			set
			{
				this.vfxScaleWithAffectedObject = value;
			}
		}

		public bool VFXFireAndForget
		{
			get { return vfxFireAndForget; }
			set
			{
				this.vfxFireAndForget = value;
			}
		}

		public int VFXNumberOfInstancesToPrePool
		{
			get { return vfxNumberOfInstancesToPrePool; }
			set
			{
				this.vfxNumberOfInstancesToPrePool = value;
			}
		}

		[Sound]
		public string SFXLabel
		{
			get { return sfxLabel; }
			set
			{
				this.sfxLabel = value;
			}
		}

		/// <summary>
		/// Null means the data gives no default duration.
		/// </summary>
		public float? DefaultDuration
		{
			get { return defaultDuration; }
			set
			{
				this.defaultDuration = value;
			}
		}

		/// <summary>
		/// True only for ShortestIsStronger, StacksTwice, Stacks, StacksOneNoRestart and StacksOne.
		/// Any other stacking type is not stackable, so a new stacking type must be added here if
		/// it should stack.
		/// </summary>
		public bool Stackable
		{
			get
			{
				return this.stackingType == StackingType.ShortestIsStronger || this.stackingType == StackingType.StacksTwice || this.stackingType == StackingType.Stacks || this.stackingType == StackingType.StacksOneNoRestart || this.stackingType == StackingType.StacksOne;
			}
		}

		/// <summary>
		/// Buffs flagged in the table for the debug buff list (BuffComponent.MobaBuffIDs_Values).
		/// </summary>
		public bool AllowInEditorTest
		{
			get { return allowInEditorTest; }
			set
			{
				this.allowInEditorTest = value;
			}
		}

		private bool allowInEditorTest;

		/// <summary>
		/// Does at once the share (0..1) of what this buff's over-time stats would still do on the
		/// target over the longest remaining time of its instances there: HealthPerSecond heals,
		/// DamagePerSecond damages (flat per second).
		/// </summary>
		internal void UpdateRemainingOvertimeEffectsOnTarget(GameObject target, float percentage)
		{
			BuffComponent buffs = target != null ? target.GetComponent<BuffComponent>(true) : null;
			HealthComponent health = target != null ? target.GetComponent<HealthComponent>(true) : null;
			List<BuffInstance> instances;
			if (buffs == null || buffs.Buffs == null || health == null || affectedStats == null || !buffs.Buffs.TryGetValue(this, out instances))
				return;

			float remaining = 0f;
			GameObject affecter = null;
			foreach (BuffInstance instance in instances)
			{
				if (instance.RemainingTime.HasValue && instance.RemainingTime.Value > remaining)
				{
					remaining = instance.RemainingTime.Value;
					affecter = instance.Affecter;
				}
			}

			foreach (StatValue stat in affectedStats)
			{
				float amount = stat.Flat * remaining * percentage;
				if (amount <= 0f)
					continue;
				if (stat.Type == Stats.Type.HealthPerSecond)
					health.Heal(new Healing { HealingType = Healing.Type.Regen, Amount = amount, Healer = affecter });
				else if (stat.Type == Stats.Type.DamagePerSecond)
					health.ApplyDamage(new Damage(affecter, null, null, amount, Damage.Type.DOT, affecter != null ? affecter.WorldPosition : target.WorldPosition, Vector3.Zero, Vector3.Zero, ElementalRelation.Neutral));
			}
		}

		/// <summary>
		/// Removes that many instances of this buff from the target (its first ones), through the
		/// target's buff component.
		/// </summary>
		internal void RemoveExistingHighestPriorityBuffFromObject(GameObject target, int numberOfBuffsToRemove)
		{
			BuffComponent buffs = target != null ? target.GetComponent<BuffComponent>(true) : null;
			buffs?.BroadcastRemoveBuffToInstance(id, numberOfBuffsToRemove);
		}

		public string GetId() { return id; }
	}
}
