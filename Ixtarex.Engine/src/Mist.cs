/*
 * A scriptable component implementing IPostProcess and IDisposable, with write-only speed, pan,
 * rotation, color and intensity settings. It holds a Perlin texture, a material and a table of
 * per-camera state. PostProcess takes source and target render targets, render info and a pass
 * index.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
	[Component("Graphics/Post Process/Mist", false)]
	[KeepInHeadlessMode(false)]
	[Scriptable]
	public class Mist : Component, IPostProcess, IDisposable
	{
		private float m_AmbientSpeed;
		private float m_AmbientPanSpeed;
		private float m_ForwardSpeed;
		private float m_MoveSpeed;
		private float m_Intensity;
		/// <summary>
		/// Keyed by CameraComponent, so each camera gets its own MistCameraInfo entry.
		/// </summary>
		private Dictionary<CameraComponent, MistCameraInfo> cameraInfo;
		private Texture perlinTexture;
		private Material mistMaterial;

		protected override void OnCreate()
		{
		}

		private void UpdateMaterial()
		{
		}

		private void material_DataChanged()
		{
		}

		public override void OnEditorUpdate()
		{
		}

		public void PostProcess(RenderTarget source, RenderTarget target, RenderInfo renderInfo, int pass)
		{
		}

		public string RenderLayer
		{
			get;
		}

		/// <summary>
		/// These speed, color and intensity properties have setters only, so callers can assign
		/// them but cannot read them back.
		/// </summary>
		public float AmbientSpeed
		{
			set { }
		}

		public float AmbientPanSpeed
		{
			set { }
		}

		public float ForwardSpeed
		{
			set { }
		}

		public float MoveSpeed
		{
			set { }
		}

		public Vector2 PanSpeed
		{
			set { }
		}

		public Vector2 RotationSpeed
		{
			set { }
		}

		public Color Color
		{
			set { }
		}

		public float Intensity
		{
			set { }
		}

		private void UpdateMist(RenderInfo renderInfo)
		{
		}

		public virtual bool PostProcessEnabled
		{
			get;
		}

		public virtual int PostProcessPassCount
		{
			get;
		}

		public virtual void DisposeMaterial()
		{
		}

		public virtual void Dispose()
		{
		}

		private class MistCameraInfo
		{
			/// <summary>
			/// Each new MistCameraInfo starts with ForwardTime at zero.
			/// </summary>
			public float ForwardTime = 0f;
		}
	}
}
