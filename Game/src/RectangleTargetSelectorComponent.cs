/*
 * Lets a skill pick targets with a rectangle: Shape hands the base selector whatever shape
 * Rectangle last stored.
 */
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Game.TargetingShapes;

namespace Game
{
	[Scriptable]
	[Component("Skills/Target Selectors/Rectangle", false)]
	class RectangleTargetSelectorComponent : BaseTargetSelectorComponent
	{
		public RectangleTargetingShape Rectangle
		{
			set
			{
				rectangle = value;
			}
		}

		public override BaseTargetingShape Shape
		{
			get { return rectangle; }
		}

		[Scriptable]
		public float RectangleX
		{
			set
			{
			}
		}

		[Scriptable]
		public float RectangleY
		{
			set
			{
			}
		}

		/// <summary>
		/// This is null until Rectangle is set, and Shape then returns null too.
		/// </summary>
		RectangleTargetingShape rectangle;

		protected override void DrawDebugShape()
		{
		}
	}
}
