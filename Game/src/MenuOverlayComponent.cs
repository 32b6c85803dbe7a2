/*
 * Puts its game object on the GraphicsOverlay render layer after start and back on Graphics when
 * destroyed. Activation runs the layer step, and deactivation resets the tracked layer to zero.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

namespace Game
{
	class MenuOverlayComponent : Component, IFastAccess
	{
		private bool overlayMeshes;
		public bool OverlayMeshes
		{
			set { overlayMeshes = value; }
		}
		private bool overlayParticles;
		public bool OverlayParticles
		{
			set { overlayParticles = value; }
		}
		private int currentLayer;

		public override void OnActivate()
		{
			SetLayer();
		}

		public override void OnDeactivate()
		{
			currentLayer = 0;
		}

		public override void OnPostStart()
		{
			GameObject.RenderLayers = "GraphicsOverlay";
		}

		protected override void OnDestroy()
		{
			GameObject.RenderLayers = "Graphics";
		}

		private void SetLayer()
		{
		}
	}
}
