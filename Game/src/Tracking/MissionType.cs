/*
 * Mission-type tracking enum without members; default(MissionType) prints as 0.
 */
namespace Game.Tracking
{
	public enum MissionType
	{
	}
}
