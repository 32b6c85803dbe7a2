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
				// offset of 0.5 gives 1.5, and setting it again gives 2.0. Buff-radius and child
				// FX move down by the same amount to stay in place.
				var prev = GameObject.LocalPosition;
				GameObject.LocalPosition = new Vector3(prev.X, prev.Y + value.Y, prev.Z);
				GameObject.GetComponents<BaseBuffRadiusFXComponent>().ForEach(x => x.Entity.Transform.LocalPosition = new Vector3(x.Entity.Transform.LocalPosition.x, x.Entity.Transform.LocalPosition.y - value.y, x.Entity.Transform.LocalPosition.z));
				GameObject.GetComponentsInChildren<FXComponent>().ForEach(x => x.Entity.Transform.LocalPosition = new Vector3(x.Entity.Transform.LocalPosition.x, x.Entity.Transform.LocalPosition.y - value.y, x.Entity.Transform.LocalPosition.z));
				var rb = GameObject.GetComponent<CharacterRigidbodyComponent>();
				if (rb)
				{
					// With a rigid body, its previous offset is taken back out. Example: y=1, an
					// old offset of 0.5 and a new offset of 0.5 give y=1.0.
					GameObject.LocalPosition = new Vector3(prev.X, prev.Y + value.Y - rb.Offset.Y, prev.Z);
					rb.Offset = value;
				}
			}
		}
	}
}
