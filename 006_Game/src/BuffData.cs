using System;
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

		public string Id
		{
			set
			{
				this.id = value;
			}
		}

		public string Category
		{
			set
			{
				this.category = value;
			}
		}

		public BuffType Type
		{
			set
			{
				this.type = value;
			}
		}

		public StackingType StackingType
		{
			set
			{
				this.stackingType = value;
			}
		}

		public CharacterType AffectedCharacterTypeFlag
		{
			set
			{
				this.affectedCharacterTypeFlag = value;
			}
		}

		public bool Internal
		{
			set
			{
				this.isInternal = value;
			}
		}

		public string Opposite
		{
			set
			{
				this.opposite = value;
			}
		}

		public bool CharacterSpecific
		{
			set
			{
				this.characterSpecific = value;
			}
		}

		public bool NeedAliveAffecter
		{
			set
			{
				this.needAliveAffecter = value;
			}
		}

		public bool ResistDeath
		{
			set
			{
				this.resistDeath = value;
			}
		}

		public bool TransferedToKiller
		{
			set
			{
				this.transferedToKiller = value;
			}
		}

		public CharacterType ValidKillerTransferCharacterType
		{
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
			set
			{
				this.maximumNumberOfStacks = value;
			}
		}

		public List<StatValue> AffectedStats
		{
			set
			{
				this.affectedStats = value;
			}
		}

		public string Icon
		{
			set
			{
				this.icon = value;
			}
		}

		public string DisplayLocId
		{
			set
			{
				this.displayLocId = value;
			}
		}

		public bool VFXByElement
		{
			set
			{
				this.vfxByElement = value;
			}
		}

		public bool UseAffecterElement
		{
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
			set
			{
				this.vfxTemplate = value;
			}
		}

		public string VFXQueue
		{
			set
			{
				this.vfxQueue = value;
			}
		}

		public int? VFXPriority
		{
			set
			{
				this.vfxPriority = value;
			}
		}

		public bool VFXForceDisplay
		{
			set
			{
				this.vfxForceDisplay = value;
			}
		}

		public bool VFXScaleWithAffectedObject
		{
			set
			{
				this.vfxScaleWithAffectedObject = value;
			}
		}

		public bool VFXFireAndForget
		{
			set
			{
				this.vfxFireAndForget = value;
			}
		}

		public int VFXNumberOfInstancesToPrePool
		{
			set
			{
				this.vfxNumberOfInstancesToPrePool = value;
			}
		}

		[Sound]
		public string SFXLabel
		{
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
	}
}
