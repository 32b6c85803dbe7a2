namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// A list that scrolls inside an item of another list.
	/// </summary>
	public interface INestedScroller
	{
	}
}
