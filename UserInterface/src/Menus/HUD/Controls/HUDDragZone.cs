/*
 * Shows a drop zone whose background is one of two bitmaps, an idle image or an over image, kept
 * at child index 0. Each path setter destroys the old bitmap and builds a new one, but attaches it
 * only when the IsOver flag selects that image.
 */
using Ixtarex.Aspects;
using UserInterface.Components;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;

namespace UserInterface.Menus.HUD.Controls
{
	public class HUDDragZone: Control, IFastAccess
	{
		private bool _isCancelling;
		private BitmapBase mc_idle;
		private BitmapBase mc_over;
		
		public string IdlePath
		{
			set
			{
				if(mc_idle != null)
				{
					mc_idle.Destroy();
				}
				mc_idle = new BitmapBase(value);
				if(!_isCancelling)
				{
					RemoveChild(mc_over);
					AddChildAt(mc_idle,0);
				}
			}
		}		
		
		public string OverPath
		{
			set
			{
				if(mc_over != null)
				{
					mc_over.Destroy();
				}
				mc_over = new BitmapBase(value);
				if(_isCancelling)
				{
					RemoveChild(mc_idle);
					AddChildAt(mc_over,0);
				}
			}
		}
		
		public bool IsOver
		{
			set
			{
				if(_isCancelling != value)
				{
					_isCancelling = value;
					if(_isCancelling)
					{
						RemoveChild(mc_idle);
						AddChildAt(mc_over,0);
					}
					else
					{
						RemoveChild(mc_over);
						AddChildAt(mc_idle,0);
					}
				}
			}
		}	
		
		public HUDDragZone(string idlePath, string overPath): base("HUDDropZone")
		{
			IdlePath = idlePath;
			OverPath = overPath;
			// Because _isCancelling starts false, this assignment swaps nothing; IdlePath has
			// already attached the idle image.
			IsOver = false;
		}
	}
}
