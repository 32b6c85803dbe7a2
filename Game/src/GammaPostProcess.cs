/*
 * Post-process pass that, while it has a material, rewrites three fixed float parameters on it and
 * then draws the source target through it. Without a material a pass draws nothing. Disposing the
 * component disposes the material and clears the reference.
 */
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
		/// Each pass refreshes the material, then draws through it. With no material nothing is
		/// drawn.
		/// </summary>
		public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
			if (mainMaterial != null)
			{
				UpdateMaterial();

				renderInfo.GraphicsDevice.PostProcess(source, mainMaterial, pass);
			}
		}

		public GammaPostProcess()
		{
		}

		/// <summary>
		/// The null check repeats the caller's, so the method also stands alone when no material is
		/// held.
		/// </summary>
		void UpdateMaterial()
		{
			if (mainMaterial != null)
			{
				// The three fixed values are rewritten on every update.
				var nn = "_NearNormal";
				var nfn = "_NearFarNormal";
				var nf = "_NearFar";

				mainMaterial.SetParameter(nn, 1.2f);
				mainMaterial.SetParameter(nfn, 1.1f);
				mainMaterial.SetParameter(nf, 0.6f);
			}
		}

		/// <summary>
		/// Clearing the field after disposing makes a second call do nothing and stops PostProcess
		/// from drawing with a disposed material.
		/// </summary>
		private void DisposeMaterial()
		{
			if (mainMaterial != null)
			{
				mainMaterial.Dispose();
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
