/*
 * Lets a skill pick targets with a cone: Shape hands the base selector the shape Cone stored, and
 * the radius and angle setters change that same object, so Cone must be set first.
 */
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
		public ConeTargetingShape Cone
		{
			set
			{
				cone = value;
			}
		}

		public override BaseTargetingShape Shape
		{
			get { return cone; }
		}

		[Browsable(false)]
		[Scriptable]
		[TemplateIgnore(true)]
		public float ConeRadius
		{
			set
			{
				cone.Radius = value;
			}
		}

		[Browsable(false)]
		[Scriptable]
		[TemplateIgnore(true)]
		public float ConeAngleDegrees
		{
			set
			{
				// Script gives degrees, and the shape keeps an Angle.
				cone.Angle = Angle.FromDegrees(value);
			}
		}

		ConeTargetingShape cone;

		protected override void DrawDebugShape()
		{
		}
	}
}
