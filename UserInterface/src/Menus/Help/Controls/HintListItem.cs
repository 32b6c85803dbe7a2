/*
 * Lays out one hint row: a bullet bitmap with text to its right, wrapped at the given width.
 * SetText puts the text at the top and centres the bullet over the text height plus an 80-unit
 * allowance.
 */
using Ixtarex.Aspects;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Display;
using TextFieldAutoSize = Ixtarex.Engine.UI.Flash.Text.TextFieldAutoSize;

namespace UserInterface.Menus.Help.Controls
{
	internal class HintListItem : Sprite, IFastAccess
	{
		public TextBase DescTF
		{
			get;
			private set;
		}
		
		public BitmapBase AssetBullet
		{
			get;
			private set;
		}
		
		public TextBase DescriptionTF
		{
			get;
			private set;
		}
		private const int DEFAULT_HEIGHT = 80;
		private const int DEFAULT_WIDTH = 1200;
		private TextBase tf_description;
		private BitmapBase mc_bullet;

		public HintListItem() 
		{
		}
		
		public void SetText(string textId, int width = DEFAULT_WIDTH)
		{			
			float offset_y = 0f;
			tf_description.AutoSize = TextFieldAutoSize.Left;
			tf_description.Width = width;
			tf_description.StringID = textId;
			tf_description.Y = offset_y;
			tf_description.AdjustTextHeight((float)(width));
			tf_description.X = mc_bullet.Width + 20;			
			offset_y += (float) DEFAULT_HEIGHT;
			// Example: text 40 high and a bullet 20 high place the bullet at (40 + 80) / 2 - 10 =
			// 50.
			mc_bullet.Y = (tf_description.Height + offset_y) * 0.5f - mc_bullet.Height * 0.5f;
		}
	}
}
