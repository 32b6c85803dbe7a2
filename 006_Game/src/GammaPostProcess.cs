using Ixtarex.Aspects;
using Ixtarex.Engine;
using System;

using Game;

namespace Game
{
	[Ixtarex.Engine.KeepInHeadlessModeAttribute(false)]
	class GammaPostProcess : Component, Ixtarex.Engine.IPostProcess, IDisposable, IFastAccess
	{
		private int renderLayer;
		public int ProcessRenderLayer
		{
			set { renderLayer = value; }
		}

		private Material mainMaterial;
		public bool PostProcessEnabled
		{
			get;
		}

		public int PostProcessPassCount
		{
			get;
		}

		public string RenderLayer
		{
			get;
		}

		/// <summary>
		/// Each pass refreshes the material, then blits only when the render layer's flags include
		/// this object's layer. With no material nothing is drawn.
		/// </summary>
		public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
			if (mainMaterial != null)
			{
				GameLayer gameLayer = (GameLayer)EnumHelper.GetEnum(typeof(GameLayer), renderInfo.Layer);

				UpdateMaterial();

				if (gameLayer.HasFlag(GameObject.Layer))
					Graphics.Blit(source, target, mainMaterial, (int)Pass.No_AddBlend);
			}
		}

		public GammaPostProcess()
		{
		}

		void UpdateMaterial()
		{
			if (mainMaterial != null)
			{
				// Property IDs are looked up again on every update, and the three fixed values are
				// rewritten each time.
				var nn = Shader.PropertyToID("_NearNormal");
				var nfn = Shader.PropertyToID("_NearFarNormal");
				var nf = Shader.PropertyToID("_NearFar");

				mainMaterial.SetFloat(nn, 1.2f);
				mainMaterial.SetFloat(nfn, 1.1f);
				mainMaterial.SetFloat(nf, 0.6f);
			}
		}

		private void DisposeMaterial()
		{
			if (mainMaterial != null)
			{
				mainMaterial.Dispose();
				// The reference is cleared after disposing, so a second Dispose call does nothing.
				mainMaterial = null;
			}
		}

		public void Dispose()
		{
			DisposeMaterial();
		}

		protected override void OnDestroy()
		{
		}
	}
}
