/*
 * Declares a sprite for one entry inside a bundle, fed through write-only setters for its data,
 * icon, name, amount, first/last flags and parent objects. Of its properties only BoundsRect has a
 * getter, and only this class can change it.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Bridges.Shop.VO;
using UserInterface.Components;
using Ixtarex.Engine.UI;
using UserInterface.Bridges;
using UserInterface.Bridges.PlayerProfile.VO;
using Ixtarex.Engine.UI.Flash.Geom;
namespace UserInterface.Menus.Shop.Controls
{
    public class ShopBundleSubItemView : Sprite
	{
		public Rectangle BoundsRect
		{
			get
			{
				return _boundsRect;
			}
			// Private setter: outside code can read the bounds but never assign them. The value
			// stays whatever this class last stored, or the field's default before that.
			private set
			{
				_boundsRect = value;
			}
		}
		private Rectangle _boundsRect;
		
		public ShopBundleItemVO BundleItemVO
		{
			set
			{
			}
		}
		
		public string ItemIcon
		{
			set
			{
			}
		}
		
		public string ItemName
		{
			set
			{
			}
		}
		
		public int ItemAmount
		{
			set
			{
			}
		}
		
		public bool IsFirstItem
		{
			set
			{
			}
		}
		
		public bool IsLastItem
		{
			set
			{
			}
		}
		
		public ShopItemVO ParentItemVO
		{
			set
			{
			}
		}
		
		public ShopBundleItemView ParentBundleItemView
		{
			set
			{
			}
		}
		
		public void SetBackground(int index)
		{
		}
		
	    public override void Dispose()
		{
		}
		
	    protected void RefreshDisplay()
		{
		}
		
	    private void TouchHoldHandler(object sender, TouchEventArgs touchEvent)
		{
		}
		
		protected ShopBundleItemVO _itemVO;
		
		private int _itemAmount;
		
		/// <summary>
		/// Separate from _itemVO: this field is typed ShopItemVO and that one ShopBundleItemVO, so
		/// check the type before using either.
		/// </summary>
		private ShopItemVO itemVO;
		
		private ShopBundleItemView bundleItemView;
		
		private Sprite mc_hitzone;
		
		private BitmapBase mc_firstItemGlow;
		
		private Sprite mc_iconHolder;
		
		private TextBase tf_name;
		
		private TextBase tf_amount;
		
		private TextBase tf_oldAmount;
		
		private Sprite mc_redLine;
		
		private BitmapBase mc_separator;
		
		private Sprite mc_background;
	}
}
