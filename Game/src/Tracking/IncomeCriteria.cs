/*
 * Income-criteria tracking enum with no members; ToString gives only the number.
 */
namespace Game.Tracking
{
	public enum IncomeCriteria
	{
	}
}
