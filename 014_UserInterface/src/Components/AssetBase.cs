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
