/*
 * Declares an empty public UserInterfaceDll class in the UserInterface namespace.
 */
namespace UserInterface
{
	public class UserInterfaceDll
	{
	}
}
