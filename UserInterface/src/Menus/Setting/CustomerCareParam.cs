/*
 * Carries the tab index to open, set once through the constructor.
 */
namespace UserInterface.Menus.Setting
{
	public class CustomerCareParam
	{
		public int TabIndex;

		public CustomerCareParam (int tabIndex)
		{
			this.TabIndex = tabIndex;
		}
	}
}
