/*
 * Defines a one-page help for team selection. Each page change replaces the image bitmap with a
 * new one.
 */
using UserInterface.Components;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;


namespace UserInterface.Menus.Help.Controls
{
	public class HelpTeamSelection : HelpPage, IFastAccess
	{
		private BitmapBase mc_img;
		private TextBase tf_desc;
		
		public HelpTeamSelection () : base ()
		{
			PageCount = 1;
		}
		
		public override void ChangePage(int page)
		{
			if (mc_img != null)
			{
				mc_img.Destroy();
			}
			mc_img = new BitmapBase("help_imgs_ehancedspellbook.png");
		}
	}
}
