/*
 * Exposes the owning game object's world position and rotation as pass-through properties; on
 * start it writes the object's current values back through them.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Aspects;

namespace Game
{
	public class TransformComponent : Component
	{
		#region Component implementation

		public override void OnStart()
		{
			this.SyncFromGameObject();
		}

		#endregion


		#region Private

		[Ixtarex.Templates.TemplateIgnore(true)]
		public Vector3 Position
		{
			get
			{
				return this.GameObject.WorldPosition;
			}
			set
			{
				this.GameObject.WorldPosition = value;
			}
		}

		[Ixtarex.Templates.TemplateIgnore(true)]
		public Quaternion Rotation
		{
			get
			{
				return this.GameObject.WorldRotation;
			}
			set
			{
				this.GameObject.WorldRotation = value;
			}
		}

		public bool UseOptimizedPath
		{
			set
			{
				this.useOptimizedPath =value;
			}
		}

		private void SyncFromGameObject()
		{
			// Each assignment goes through the setters, so the game object is given its own
			// current world values.
			this.Position = this.GameObject.WorldPosition;
			this.Rotation = this.GameObject.WorldRotation;
		}
		#endregion

		private bool useOptimizedPath;
	}
}
