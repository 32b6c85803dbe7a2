/*
 * Declares an empty internal DateTimeUtil class in UserInterface.Utilities.
 */
namespace UserInterface.Utilities
{
	internal class DateTimeUtil
	{
	}
}
