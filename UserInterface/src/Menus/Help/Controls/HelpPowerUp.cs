/*
 * Defines the five-page, tabbed power-up help, with a localized title for each tab. ChangePage
 * records the requested page and replaces the image bitmap.
 */
using System.Text;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using UserInterface.Managers;

namespace UserInterface.Menus.Help.Controls
{
	public class HelpPowerUp : HelpPage, IFastAccess
	{
		private BitmapBase mc_img;
		private TextBase tf_desc;
		
		public HelpPowerUp () : base ()
		{
			Group = HelpGroups.PowerUp;
			PageCount = 5;
			IsTabbed = true;
			TabTitles = new string[]
			{
				LocalizationManager.GetString("tutorial_powerups_comitem_title"),
				LocalizationManager.GetString("tutorial_powerups_basic_title"),
				LocalizationManager.GetString("tutorial_powerups_medium_title"),
				LocalizationManager.GetString("tutorial_powerups_luxury_title"),
				LocalizationManager.GetString("tutorial_powerups_current_deal")
			};
		}
		
		public override void ChangePage(int page)
		{
			// Storing the page lets Help's next and previous handlers step through pages 0 to 4
			// and keeps its counter correct.
			Page = page;
			if (mc_img != null)
			{
				mc_img.Destroy();
			}
			mc_img = new BitmapBase("help_imgs_powerup");
		}
	}
}
