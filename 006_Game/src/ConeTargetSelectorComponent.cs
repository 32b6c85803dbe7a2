using System.ComponentModel;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Game.TargetingShapes;
using Ixtarex.Aspects;

namespace Game
{
	[Scriptable]
	[Component("Skills/Target Selectors/Cone", false)]
	class ConeTargetSelectorComponent : BaseTargetSelectorComponent
	{
		/// <summary>
		/// Cone is the editable shape. Radius and angle are hidden from the grid but stay
		/// Scriptable for scripts.
		/// </summary>
		public ConeTargetingShape Cone
		{
			set
			{
			}
		}

		/// <summary>
		/// This is get-only, so a new cone is assigned only through Cone.
		/// </summary>
		public override BaseTargetingShape Shape
		{
			get;
		}

		[Browsable(false)]
		[Scriptable]
		[TemplateIgnore(true)]
		public float ConeRadius
		{
			set
			{
			}
		}

		[Browsable(false)]
		[Scriptable]
		[TemplateIgnore(true)]
		public float ConeAngleDegrees
		{
			set
			{
			}
		}

		ConeTargetingShape cone;

		protected override void DrawDebugShape()
		{
		}
	}
}
