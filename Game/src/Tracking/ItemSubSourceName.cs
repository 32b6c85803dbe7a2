/*
 * Item sub-source tracking enum with no members; its default is an unnamed 0.
 */
namespace Game.Tracking
{
	public enum ItemSubSourceName
	{
	}
}
