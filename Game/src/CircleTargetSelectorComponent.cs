/*
 * Lets a skill pick targets with a circle: Shape hands the base selector whatever shape Circle
 * last stored, and CircleRadius resizes that same object.
 */
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Game.TargetingShapes;

namespace Game
{
	[Scriptable]
	[Component("Skills/Target Selectors/Circle", false)]
	class CircleTargetSelectorComponent : BaseTargetSelectorComponent
	{
		public CircleTargetingShape Circle
		{
			set
			{
				circle = value;
			}
		}

		public override BaseTargetingShape Shape
		{
			get { return circle; }
		}

		[Browsable(false)]
		[Scriptable]
		[TemplateIgnore(true)]
		public float CircleRadius
		{
			set
			{
				// Circle must be set first, as this writes into the stored shape.
				circle.Radius = value;
			}
		}

		CircleTargetingShape circle;

		protected override void DrawDebugShape()
		{
		}
	}
}
