/*
 * MissionDificulty tracking enum with no members; its values remain bare integers.
 */
namespace Game.Tracking
{
	public enum MissionDificulty
	{
	}
}
