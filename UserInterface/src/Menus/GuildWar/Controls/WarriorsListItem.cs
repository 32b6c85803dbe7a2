/*
 * A guild member row for the war screens. It adds a selection highlight, a defense icon with a
 * pop-in animation, and an active flag.
 */
using Ixtarex.Aspects;
using UserInterface.Menus.Guild.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Utilities;
using UserInterface.Managers;

namespace UserInterface.Menus.GuildWar.Controls
{
	[Implements(typeof(IFastAccess))]
	[FastAccess]
	internal class WarriorsListItem : GuildMemberItem
	{
		#region Fields

		private bool _isDefense;
		private bool _isActive;
		#endregion

		public override bool IsSelected
		{
			set
			{
				this.mc_Selected.Visible = value;
			}
		}

		public bool IsDefense
		{
			set
			{
				mc_SelectedIcon.Visible = value;
				// The icon's visibility changes on every set, but the tween runs only when the
				// flag turns true. The icon jumps to 1.25 scale, then eases to 0.9 scale with
				// alpha 1 over 0.25.
				if (this._isDefense != value)
				{
					this._isDefense = value;
					if (value)
					{
						mc_SelectedIcon.Scale = new Ixtarex.Engine.Vector3(1.25f);
						TweenMax.To (mc_SelectedIcon, 0.25f, new
						{
							Alpha = 1f,
							ScaleX = 0.9f, ScaleY = 0.9f
						});
					}
				}
			
			}
		}

		public bool IsActive
		{
			set
			{
				this._isActive = value;
			}
		}

		private Sprite mc_Selected;
		private BitmapBase mc_SelectedIcon;

		public WarriorsListItem()
		{
		}
	}
}
