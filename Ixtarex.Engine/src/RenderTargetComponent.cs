namespace Ixtarex.Engine
{
	using Ixtarex.Aspects;
	using System.ComponentModel;

	[Component("Graphics/Render Target")]
	public class RenderTargetComponent : Component, IFastAccess
	{
		private int _width;
		private int _height;
		private bool _postProcessEnabled;
		private string _outputTextureName;

		RenderTarget target;

		public RenderTargetComponent()
		{
		}

		protected override void OnCreate()
		{
			this.UpdateTarget();
		}
		/// <summary>
		/// Renders after the runtime update and also in the editor, so the output texture stays
		/// current while editing.
		/// </summary>
		public override void OnPostUpdate()
		{
			this.Render();
		}
		public override void OnEditorUpdate()
		{
			this.Render();
		}
		private void Render()
		{
		}
		private void UpdateTarget()
		{
		}

		protected override void OnDestroy()
		{
			// The null check covers a target that was never created. Clearing the field keeps a
			// second OnDestroy from disposing it twice.
			if (this.target != null)
			{
				this.target.Dispose();
				this.target = null;
			}
		}

		/// <summary>
		/// Target width
		/// </summary>
		public int Width { set { this._width = value; this.UpdateTarget(); } }
		/// <summary>
		/// Target height
		/// </summary>
		public int Height { set { this._height = value; this.UpdateTarget(); } }
		/// <summary>
		/// If is nessesery to render in this texture other effects (bloom, dof, etc)
		/// </summary>
		public bool PostProcessEnabled { set { this._postProcessEnabled = value; } }
		/// <summary>
		/// Texture name to use in shaders by other components
		/// </summary>
		public string OutputTextureName { set { this._outputTextureName = value; } }
	}
}
