/*
 * Income sources for tracking: Shop is 0 and the default, Roll 1.
 */
namespace Game.Tracking
{
	public enum IncomeSource
	{
		Shop,
		Roll
	}
}
