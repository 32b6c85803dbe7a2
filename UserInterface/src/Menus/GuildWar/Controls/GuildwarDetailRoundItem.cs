/*
 * A Sprite that holds a round text, a result text exposed through ResultLabel, a rewards
 * background, a separator bitmap and an mc_labels sprite. Separate item-data handlers serve team
 * list items and opponent list items, and Animate takes an optional delay.
 */
namespace UserInterface.Menus.GuildWar.Controls
{
	using System.Collections.Generic;
	using UserInterface.Components;
	using Ixtarex.Engine.UI.Flash.Display;
	using Ixtarex.Util;
	using Ixtarex.Engine.UI.VFX;
	using Ixtarex.Engine.UI.Controls;
	using UserInterface.Utilities;
	using Game;
	using Ixtarex.OnlinePlatform;
	using Ixtarex.Aspects;
	
	internal class GuildwarDetailRoundItem : Ixtarex.Engine.UI.Flash.Display.Sprite, Ixtarex.Aspects.IFastAccess
	{
		/// <summary>
		/// Write-only string property: there is no getter, so the value cannot be read back through
		/// it.
		/// </summary>
		public string Label
		{
			set
			{
			}
		}

		/// <summary>
		/// Get-only auto-property, assignable only from an initializer or a constructor of this
		/// class.
		/// </summary>
		public TextBase ResultLabel
		{
			get;
		}

		public GuildwarDetailRoundItem()
		{
		}

		private void TeamItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}

		private void OpponentItemDataHandler(object sender, Ixtarex.Engine.UI.Controls.ListViewItemEventArgs e)
		{
		}

		/// <summary>
		/// Omitting the argument gives a delay of 0.
		/// </summary>
		internal void Animate(int delay = 0)
		{
		}

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		private BitmapBase mc_rewardsBg;
		private TextBase tf_round;
		private TextBase tf_result;
		private BitmapBase mc_separator;
		private Sprite mc_labels;
		private static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;
	}
}
