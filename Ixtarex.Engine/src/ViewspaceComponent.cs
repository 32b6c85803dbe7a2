/*
 * Makes the object follow the render camera by copying its global position, rotation, or both,
 * once per render. DelayToBefore3DRender chooses the hook: off, the copy happens in
 * OnBeforeRender; on, it happens in OnBefore3DRender, so exactly one of the two acts. With neither
 * Affect flag set, or with no camera, nothing moves.
 */
using Ixtarex.Util;

namespace Ixtarex.Engine
{
	[Component("Editor/ViewspaceComponent")]
	public class ViewspaceComponent : Component
	{
		private bool initialized;
		private bool affectTrans;
		private bool affectRot;
		private bool useBefore3DRender;

		public bool AffectTranslation { get { return affectTrans; } set { affectTrans = value; } }

		public bool AffectRotation { get { return affectRot; } set { affectRot = value; } }

		public bool DelayToBefore3DRender { get { return useBefore3DRender; } set { useBefore3DRender = value; } }

		public ViewspaceComponent()
		{ }

		public override void OnBeforeRender(RenderInfo renderInfo)
		{
			if (!useBefore3DRender && renderInfo.Camera != null)
			{
				SetTransform(renderInfo.Camera);
			}
		}

		public override void OnBefore3DRender(RenderInfo renderInfo)
		{
			if (useBefore3DRender && renderInfo.Camera != null)
			{
				SetTransform(renderInfo.Camera);
			}
		}

		private void SetTransform(CameraComponent camera)
		{
			if (affectTrans)
			{
				GlobalPosition = camera.GlobalPosition;
			}
			if (affectRot)
			{
				GlobalRotation = camera.GlobalRotation;
			}
			initialized = true;
		}
	}
}
