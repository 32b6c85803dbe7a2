namespace Ixtarex.Engine.UI.Controls
{
	/// <summary>
	/// The data of a list's item that holds a list of its own: when the outer list selects such an
	/// item with nothing selected yet, it takes the nested list's selection over.
	/// </summary>
	public interface INestedScrollerData
	{
		ScrollableListView NestedScroller { get; }
	}
}
