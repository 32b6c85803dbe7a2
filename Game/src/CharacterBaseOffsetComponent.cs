using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Aspects;

namespace Game
{
	class CharacterBaseOffsetComponent : Component
	{
		/// <summary>
		/// Whether the base carries the hero's awakened form.
		/// </summary>
		public bool Awakened { get; set; }

		/// <summary>
		/// The base's transform in the world.
		/// </summary>
		public Matrix4 Matrix
		{
			get { return Matrix4.TRS(GameObject.WorldPosition, GameObject.WorldRotation, GameObject.LocalScale); }
		}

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
