namespace UserInterface.Components
{
	using Ixtarex.Aspects;
	using Ixtarex.Engine;
	using Ixtarex.Engine.IO;
	using Ixtarex.Engine.UI.Flash;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Util;
	using System.Runtime;

	/// <summary>
	/// Bitmap subclass. SetFastValue below is explicit, so callers need an IFastAccess reference to
	/// reach it.
	/// </summary>
	public class AssetBase : Bitmap, IFastAccess
	{
		public AssetBase()
		{
		}

		/// <summary>
		/// The asset of that clip (its symbol's picture): it stands in the clip, named as the clip.
		/// </summary>
		public AssetBase(DisplayObjectContainer clip)
		{
			Name = clip.Name;
			clip.AddChild(this);
		}

		public string Img
		{
			set { } 
		}
		public float NativeScale
		{ 
			set { }
		}
		public void LoadBitmap(string fileName)
		{
		}
		public void UnloadBitmap()
		{
		}
		public override void Dispose()
		{
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
