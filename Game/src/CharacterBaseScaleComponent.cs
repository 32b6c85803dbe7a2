/*
 * Keeps one scale factor for a character's base and writes it uniformly onto all three axes of its
 * local scale.
 */
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Engine;

namespace Game
{
	[Component("Character/CharacterBaseScale")]
	class CharacterBaseScaleComponent : Component
	{
		private float baseScale;

		public float BaseScale
		{
			get { return baseScale; }
			set
			{
				baseScale = value;
				// Replaces the whole local scale rather than multiplying it: setting 2 gives (2,
				// 2, 2), whatever the scale was before.
				GameObject.LocalScale = new Vector3(baseScale, baseScale, baseScale);
			}
		}
	}
}
