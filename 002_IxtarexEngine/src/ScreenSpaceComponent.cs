using Ixtarex.Util;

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

		/// <summary>
		/// Sets this object's world transform from the view's size. (The view's eye and camera
		/// matrix are the renderer's: renderInfo is a copy and holds neither.)
		/// </summary>
		public override void OnRender(RenderInfo renderInfo)
		{
			Vector3 centerScreen = new Vector3(renderInfo.Width * 0.5f, renderInfo.Height * 0.5f, 0);
			if (orientation != null)
			{
				// Centred: placed at screen centre at half scale.
				if (centerOriented)
				{
					SetGlobalTransform(centerScreen, 0.5f);
				}
				else
				{
					SetGlobalTransform(new Vector3(renderInfo.Width, renderInfo.Height, 0), 0.5f);
				}
			}
			else
			{
                // Without an orientation: identity transform.
                SetGlobalTransform(Vector3.Zero, 1f);
			}
		}

		private void SetGlobalTransform(Vector3 position, float scale)
		{
			GameObject.WorldPosition = position;
			GameObject.WorldRotation = Quaternion.Identity;
			GameObject.LocalScale = new Vector3(scale, scale, scale);
		}

		private Angle? orientation;

		private bool centerOriented;
	}
}
