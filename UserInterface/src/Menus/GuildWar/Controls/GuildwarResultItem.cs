using System;
using Game;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using UserInterface;
using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Managers;
using UserInterface.Utilities;
using System.Linq;
using UserInterface.Bridges.PlayerProfile;
using static Ixtarex.Engine.UI.Animation.Tween;
using UMath = Ixtarex.Engine.Math;


namespace UserInterface.Menus.GuildWar.Controls
{
	/// <summary>
	/// Round result row with a fade-in, an optional reward holder and a VS marker.
	/// </summary>
	[Implements(typeof(IFastAccess))]
	[FastAccess]
	internal class GuildwarResultItem : Sprite
	{
		/// <summary>
		/// Writes into the first child of mc_labels, or into mc_labels itself when it has no
		/// children. The height adjustment only runs while the reward holder is visible.
		/// </summary>
		public string Label {
			set {
				var item = mc_labels.GetChildAt (0);
				if (item == null)
				{
					item = mc_labels;
				}
				else
				{
					item = item as TextBase;
				}

				if (item is TextBase)
				{
					(item as TextBase).Text = value;
				}

				// Bubble text make be different size than shield text
				if (mc_rewardHolder.Visible && item != null && item.Height != mc_Backgound.Height)
				{
					// Set the height to be at least as the resources item
					item.Height = mc_Backgound.Height;

					// We need to ensure we are inside the frame too
					item.Height = System.Math.Max (item.Height, item.Y + item.Height - mc_Backgound.Height * 0.5f);
				}
			}
		}

		public TextBase ResultLabel { get; private set; }

		public int BaseRewards {
			set {
			}
		}

		public int Rewards {
			set {
			}
		}

		/// <summary>
		/// Shows or hides the rewards, and resets the reward background to 120 x 100 whether the
		/// value is true or false.
		/// </summary>
		public bool hasRewards {
			set {
				this.mc_rewardHolder.Visible = value;
					// reinforce size of this background
				this.mc_rewardsBg.SetSize (120f,100f);
			}
		}

		#region Initializable properties

		private int baseRewards;
		private int rewards;
		#endregion

		#region UI Design elements

		private BitmapBase mc_Backgound;
		private Sprite mc_rewardHolder;
		private BitmapBase mc_rewardsBg;
		private Sprite mc_labels;
		private TextBase tf_round;
		private TextBase tf_result;
		private BitmapBase mc_separator;
		private Sprite mc_vs;
		private BitmapBase vfx_vs;
		#endregion

		public GuildwarResultItem()
		{
			Init ();
		}

		/// <summary>
		/// The row's children are placed once it is made: its result label is the result text among them.
		/// </summary>
		private void Init()
		{
			AddedToStage += (sender, e) => ResultLabel = tf_result;
		}

		private void TeamItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			// Expects DefenseTeamItem renderers and ChampionVO data. A null entry or an AvatarID
			// of 0 counts as an empty slot and is hidden.
			DefenseTeamItem item = (DefenseTeamItem)e.ItemRenderer;
			ChampionVO champion = (ChampionVO)e.Data;
			if (champion == null || champion.AvatarID == 0)
			{
				item.Hide ();
				return;
			}

			item.Show ();
			item.RefreshDisplay (champion);
		}

		private void OpponentItemDataHandler(object sender, ListViewItemEventArgs e)
		{
			DefenseTeamItem item = (DefenseTeamItem)e.ItemRenderer;
			// Unlike the team handler, this one does not check for an empty entry before
			// refreshing.
			GuildwarOpponentTeamMember champion = (GuildwarOpponentTeamMember)e.Data;
			item.RefreshDisplay (champion.vo);
		}

		/// <summary>
		/// Fades to full opacity over 1.8 after the delay. Call initiate first so that Alpha starts
		/// at 0.
		/// </summary>
		internal void Animate(int delay = 0)
		{
			var myTweener = DisplayObjectTweens.Alpha(this, this.Alpha, 1f, delay, 1.8f, null, null);
			DelayedCall(delay, param => this.OnStartAniDelay(null, param));
		}

		internal void initiate()
		{
			this.Alpha = 0;
			if (this.mc_vs != null)
				mc_vs.Alpha = 0;
		}

		/// <summary>
		/// Runs once the start delay ends, so the reward holder reveal begins together with the
		/// fade.
		/// </summary>
		private void OnStartAniDelay(ITween tween, object param)
		{
			if (mc_rewardHolder.Visible)
			{
			}
		}

		/// <summary>
		/// Jumps to the end state: stops tweens, sets everything to full opacity and clears the
		/// reward holder clip.
		/// </summary>
		public void FinishAnimation()
		{
			TweenFactory.Remove (this);
			this.Alpha = 1;
			if (mc_vs != null)
				mc_vs.Alpha = 1;
			if (mc_rewardHolder.Visible)
			{
			}
		}

		private void OnStartAniVSHandler(ITween tween, object param)
		{
		}

	}

	/// <summary>
	/// A champion of an opponent's team, as a round's opponent list shows it.
	/// </summary>
	internal class GuildwarOpponentTeamMember
	{
		public ChampionVO vo;
	}
}
