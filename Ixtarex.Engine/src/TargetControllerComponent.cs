/*
 * Turns its own object toward a target object each editor and game update; with no target set it
 * does nothing, and setting one takes effect on the next update.
 */
namespace Ixtarex.Engine
{
	using Ixtarex.Aspects;

	[Component("Graphics/Target Controller")]
	public class TargetControllerComponent : Component, IFastAccess
	{
		private GameObject _target;

		public TargetControllerComponent()
		{
		}

		public override void OnEditorUpdate()
		{
			this.Update();
		}
		public override void OnUpdate()
		{
			this.Update();
		}
		public void Update()
		{
			// With no target set, the update does nothing.
			if (this._target == null)
			{
				return;
			}
			// Aims at the target's current position, so a moving target is followed on every
			// update.
			this.LookAt(this._target.Transform.Position);
		}

		private void LookAt(Vector3 point)
		{
			// Builds the rotation from the normalized vector pointing from the point to this
			// object, using the object's current up vector.
			Quaternion toRotation = Quaternion.LookAt(Vector3.Normalize(this.GameObject.Transform.Position - point), this.GameObject.Transform.Up);


			this.GameObject.Transform.Rotation = toRotation;
		}
		public GameObject Target { set { this._target = value; } }
	}
}
