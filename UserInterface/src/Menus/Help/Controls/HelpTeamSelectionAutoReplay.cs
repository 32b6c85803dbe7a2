/*
 * Defines a one-page help that fills a hint list, found inside its image, with description ids
 * loaded for a fixed hint key. The item data handler passes each string to a HintListItem as its
 * text.
 */
using System.Linq;
using UserInterface.Components;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;
using Game;

namespace UserInterface.Menus.Help.Controls
{
	public class HelpTeamSelectionAutoReplay : HelpPage, IFastAccess
	{
		private QuestionMarkData ListStrings;
		private BitmapBase mc_img;
		private TextBase tf_desc;
		
		public HelpTeamSelectionAutoReplay () : base ()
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

			var hintsTf = mc_img.GetChildByName<ListView>("hint_list");
			// The handler is attached on every ChangePage call, including each rebuild of the
			// image.
			hintsTf.ItemData += HintsItemDataHandler;	
			this.ListStrings = AssetManager.Instance.GetQuestionMarkScriptData("tutorial_help_01_hint");
			// When the key has no data, the list keeps whatever provider it had.
			if (this.ListStrings != null)
			{
				hintsTf.DataProvider = this.ListStrings.DescID.ToArray();
			}
		}
		
		public override void RegisterBaseListeners()
		{			
		}
		
		public override void UnregisterBaseListeners()
		{
		}
		
		private void HintsItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			(e.DisplayItem as HintListItem).SetText(e.Data as string);
		}
	}
}
