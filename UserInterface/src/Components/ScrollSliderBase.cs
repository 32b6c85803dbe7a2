/*
 * A ScrollBar built from a track sprite and a handle sprite, with RefreshBounds and an explicit
 * IFastAccess implementation.
 */
namespace UserInterface.Components
{
	using System.Runtime;

	using Ixtarex.Aspects;
	using Ixtarex.Engine.UI;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Engine.UI.Controls;
	using Ixtarex.Engine;

	public class ScrollSliderBase : ScrollBar, IFastAccess
	{
		public ScrollSliderBase(Sprite track, Sprite handle)
		{
		}
		public void RefreshBounds()
		{
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
