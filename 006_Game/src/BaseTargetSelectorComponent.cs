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
	internal abstract class BaseTargetSelectorComponent : Component, IFastAccess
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
			}
		}

		public CharacterType TargetCharacterType
		{
			set
			{
			}
		}

		public bool TargetDestructibles
		{
			set
			{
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
			}
		}

		public List<TargetOrderingCriteria> TargetOrder
		{
			set
			{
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
