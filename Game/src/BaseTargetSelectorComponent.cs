using Game.TargetingShapes;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Templates;
using System.Collections.Generic;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;

namespace Game
{
	/// <summary>
	/// Subclasses must supply both the targeting shape and its debug drawing, since both are
	/// abstract.
	/// </summary>
	internal abstract class BaseTargetSelectorComponent : Component, IFastAccess, ITargetSelector
	{
		private SkillComponent.TargetFilters targetFilters;

		private bool pveInfiniteRange;

		private int maxNumberOfTargets;

		private List<TargetOrderingCriteria> targetOrder;

		private bool isMainTargeting;

		private ITargetSelectorOwner owner;

		private GridComponent grid;

		private GameplayComponent gameplayCmp;

		/// <summary>
		/// Static, so toggling debug display affects every target selector at once.
		/// </summary>
		private static bool displayDebugTargetSelector;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public abstract BaseTargetingShape Shape
		{
			get;
		}

		/// <summary>
		/// Browsable(false) keeps this out of property grids, so filters are set from code.
		/// </summary>
		[TemplateIgnore(true)]
		[Browsable(false)]
		public SkillComponent.TargetFilters Filters
		{
			get
			{
				return targetFilters;
			}
			set
			{
				targetFilters = value;
			}
		}

		public SkillComponent.SkillTargetFilter TargetFilter
		{
			set
			{
				targetFilters.TargetFilter = value;
			}
		}

		public CharacterType TargetCharacterType
		{
			set
			{
				targetFilters.CharacterTypes = value;
			}
		}

		public bool TargetDestructibles
		{
			set
			{
				targetFilters.TargetDestructibles = value;
			}
		}

		public bool PVEInfiniteRange
		{
			set
			{
			}
		}

		public int MaxNumberOfTargets
		{
			set
			{
				maxNumberOfTargets = value;
			}
		}

		public List<TargetOrderingCriteria> TargetOrder
		{
			set
			{
				targetOrder = value;
			}
		}

		public bool IsMainTargeting
		{
			set
			{
			}
		}

		/// <summary>
		/// The skill or zone that owns this selector.
		/// </summary>
		[TemplateIgnore(true)]
		public ITargetSelectorOwner Owner
		{
			get
			{
				return owner;
			}
			set
			{
				owner = value;
			}
		}

		public bool IsInfinite
		{
			get;
		}

		protected override void OnCreate()
		{
		}

		public override void OnStart()
		{
		}

		/// <summary>
		/// The characters that lie in the shape, laid at this object and facing its front, and
		/// that the filters accept for the owner's character (this object's, without an owner):
		/// in the order they are found in the world, at
		/// most MaxNumberOfTargets of them when it is set. No ordering criterion is named yet, so
		/// TargetOrder orders nothing.
		/// </summary>
		public List<GameObject> SelectTargets()
		{
			Vector3 position = GameObject.WorldPosition;
			Vector3 dir = GameObject.WorldRotation * Vector3.Front;
			GameObject ownerObject = (owner != null ? owner.OwnerObject : GameObject).Root();
			// The world's characters: the level's grid cells hold only the player side's champions (on a match server, what its sight lists).
			List<CharacterComponent> characters = new List<CharacterComponent>(World.Root.GetComponentsInChildren<CharacterComponent>());
			List<GameObject> targets = new List<GameObject>();
			foreach (CharacterComponent character in characters)
			{
				if (maxNumberOfTargets > 0 && targets.Count >= maxNumberOfTargets)
					break;
				if (Shape.Contains(position, dir, character.GameObject.WorldPosition, character.HitBoxRadius) && targetFilters.isValidTarget(character.GameObject, ownerObject))
					targets.Add(character.GameObject);
			}
			return targets;
		}

		public Time DebugVisibilityTimer
		{
			set
			{
			}
		}

		public override void OnEditorUpdate()
		{
		}

		private void ResetDebugTimer()
		{
		}

		protected abstract void DrawDebugShape();

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		[Debug("Gameplay")]
		public static bool DisplayDebugTargetSelector
		{
			set
			{
			}
		}
	}
}
