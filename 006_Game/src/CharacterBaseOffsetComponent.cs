using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Aspects;

namespace Game
{
	class CharacterBaseOffsetComponent : Component
	{
		public Vector3 BaseOffset
		{
			set
			{
				// Relative to the current position, so repeated sets add up. Example: y=1 and an
				// offset of 0.5 gives 1.5, and setting it again gives 2.0.
				var prev = GameObject.LocalPosition;
				GameObject.LocalPosition = new Vector3(prev.X, prev.Y + value.Y, prev.Z);
			}
		}
	}
}
