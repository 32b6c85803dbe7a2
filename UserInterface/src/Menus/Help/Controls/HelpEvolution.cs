/*
 * Defines a one-page help for the evolution group. Every page change destroys the previous image
 * and creates a new bitmap.
 */
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Help.Controls
{
	public class HelpEvolution : HelpPage, IFastAccess
	{
		private BitmapBase mc_img;
		private TextBase tf_desc;
		
		public HelpEvolution () : base ()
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
