/*
 * Sets the object's global transform and the frame's eye position and camera matrix at render
 * time, for drawing in screen space. Only whether an Orientation was ever set matters here, not
 * its angle. With one, CenterOriented picks between transformations built from
 * renderInfo.CenterScreen or renderInfo.Screen, and the second case leaves the eye position as it
 * was. Without one, the transform and camera are identity, with the eye at (0, 0, 1).
 */
using Ixtarex.Util;
using Transformation = Ixtarex.Engine.Transform;
using Vec3 = Ixtarex.Engine.Vector3;

namespace Ixtarex.Engine
{
	[Component("Graphics/ScreenSpaceComponent")]
	public partial class ScreenSpaceComponent : Component
	{
		public ScreenSpaceComponent()
		{
		}
        public Angle Orientation { set { orientation = value; } }

        public bool CenterOriented { set { centerOriented = value; } }

		public override void OnRender(RenderInfo renderInfo)
		{
			if (orientation != null)
			{
				if (centerOriented)
				{
					GlobalTransform = Transformation.CreateTransformation(renderInfo.CenterScreen, 0.5f);
                    renderInfo.EyePos = renderInfo.CenterScreen;
                    renderInfo.CameraMatrix = Transformation.IdentityTransform;
				}
				else
				{
					GlobalTransform = Transformation.CreateTransformation(0.5f, renderInfo.Screen, 0);
                    renderInfo.CameraMatrix = Transformation.CreateTransformation(renderInfo.CenterScreen, 0.5f).Inverse();
				}
			}
			else
			{
                GlobalTransform = Transformation.IdentityTransform;
                renderInfo.EyePos = new Vec3(0, 0, 1);
                renderInfo.CameraMatrix = Transformation.IdentityTransform;
			}
		}

		private Angle? orientation;

		private bool centerOriented;
	}
}
