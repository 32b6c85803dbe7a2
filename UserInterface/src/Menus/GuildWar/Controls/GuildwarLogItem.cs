/*
 * Fills one guild war report row from a MatchupLog. After Data is set, RefreshDisplay takes the
 * current server time and works out how long ago the matchup ended. It picks a localized status
 * text from that age and fills the guild, alias, level, threshold and padded HP fields. It then
 * builds a reward text from StolenPoints and Score and puts it into the status text's %s
 * placeholder.
 */
using System;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Flash.Text;
using Game;
using UserInterface.Utilities;
using UserInterface.Managers;
using UserInterface.Components;
using UserInterface.Bridges.PlayerProfile;
using UserInterface.Bridges.PlayerProfile.VO;

namespace UserInterface.Menus.GuildWar.Controls
{
	[Implements(typeof(IFastAccess))]
	[FastAccess]
	internal class GuildwarLogItem : Sprite
	{
		public Rectangle BoundsRect
		{
			get;
			private set;
		}

		/// <summary>
		/// Only code inside the assembly can assign this. RefreshDisplay reads it without a null
		/// check, so it must be set before RefreshDisplay is called.
		/// </summary>
		public MatchupLog Data
		{
			internal set;
			get;
		}

		#region UI Design elements

		private TextBase tf_guildName;
		private TextBase tf_alias;
		private TextBase tf_guildLevel;
		private ProgressBar cmp_progression;
		private TextBase tf_result;

		private TextBase tf_rating;
		private BitmapBase mc_warType;
		private TextBase tf_warTime;
		private BitmapBase mc_Progression;
		private TextBase tf_threshold;
		private TextBase tf_progression;
		#endregion

		public GuildwarLogItem()
		{

		}

		public void RefreshDisplay(DateTime serverTime)
		{
			TimeSpan OpponentTime = serverTime - this.Data.EndDate;
			tf_result.Text = this.Data.Victory.ToString ();

			if (this.Data.Type == MatchupLog.TypeManualAttack)
				mc_warType.Visible = true;
			else
				mc_warType.Visible = false;

			// Whole minutes since EndDate, with seconds dropped; a server time before EndDate
			// gives a negative count, which takes the under-an-hour branch. 1440 minutes is 24
			// hours, so resignTimeOut marks a matchup that ended a day or more ago.
			int minutes = OpponentTime.Days * 24 * 60 + OpponentTime.Hours * 60 + OpponentTime.Minutes;
			bool resignTimeOut = minutes >= 1440;
			if (minutes > 59) {
				int h = minutes / 60;
				// Example: 1000 minutes gives h = 16, which is within 0x10 (16), so the hours text
				// shows 16. 1100 minutes gives h = 18, so the other text is used, with h / 24
				// inserted.
				bool resignLessThanMinutes = h <= 0x10;
				if (resignTimeOut)
					tf_result.Text = LocalizationManager.GetString ("GUILD_WAR_REPORTS_LOST_STATUS_FORFEITED_1 MINUTES");
				else {
					
					if (resignLessThanMinutes) {
						tf_result.Text = LocalizationManager.GetString ("GUILD_WAR_REPORTS_LOST_STATUS_FORFEITED_HOURS");
						tf_result.Text = tf_result.Text.Replace ("%1", h.ToString());
					} else {
						tf_result.Text = LocalizationManager.GetString ("GUILD_WAR_REPORTS_LOST_STATUS_FORFEITED_TIME");
						tf_result.Text = tf_result.Text.Replace ("%1", (h / 24).ToString());
					}
				}
			} else {
				
				tf_result.Text = LocalizationManager.GetString ("GUILD_WAR_REPORTS_LOST_STATUS_FORFEITED_1 MINUTES");
			}

			string bbNumberFormat = "";
			tf_guildName.Text = this.Data.Guildname;
			if (this.Data.Branding != null)
				tf_guildLevel.Text = this.Data.Branding.Level.ToString ();
			else
				tf_guildLevel.Text = (0).ToString ();
			tf_alias.Text = this.Data.Name;
			tf_threshold.Text = this.Data.ThresholdHP.ToString();

			// Left-pads HP to three digits: 7 becomes "007", 42 becomes "042", and 100 or more is
			// shown as it is.
			if (this.Data.HP < 10)
				bbNumberFormat = "00";
			else if (this.Data.HP < 100)
				bbNumberFormat = "0";
			tf_progression.Text = bbNumberFormat + this.Data.HP;

			// Rewards
			string rewardText = LocalizationManager.GetString("GUILD_WAR_REPORTS_WIN_STATUS_GET_REWARDS");
			// Partial rewards apply only at three stolen points with a score other than 36. The
			// checks below only handle zero or one point, so this choice is kept.
			if (this.Data.StolenPoints == 3 && this.Data.Score != 36)
				rewardText = LocalizationManager.GetString("GUILD_WAR_REPORTS_WIN_STATUS_GET_REWARDS_PARTIAL");

			if (!resignTimeOut) {
				if (this.Data.StolenPoints == 0)
					rewardText = LocalizationManager.GetString ("GUILD_WAR_MSG_ACCEPTED_STATUS");
				else if (this.Data.StolenPoints == 1) {
					rewardText = LocalizationManager.GetString ("GUILD_WAR_REPORTS_WARNING_STATUS_MATCHUP_SHORT");
					rewardText = rewardText.Replace ("%1", this.Data.Score.ToString ());
					rewardText = rewardText.Replace ("%2", "3");
				}
			} else {
				if (this.Data.StolenPoints == 0)
					rewardText = LocalizationManager.GetString ("GUILD_WAR_REPORTS_WIN_STATUS_RESIGNED_BEFORE_GET_REWARDS");
				else if (this.Data.StolenPoints == 1) {
					rewardText = LocalizationManager.GetString ("GUILD_WAR_REPORTS_WIN_STATUS_RESIGNED_AFTER_GET_FIRST_REWARDS");
					rewardText = rewardText.Replace ("%1", this.Data.Score.ToString ());
					rewardText = rewardText.Replace ("%2", "3");
				}
			}
			// The reward text only appears if the chosen status string holds a %s placeholder.
			tf_result.Text = tf_result.Text.Replace ("%s", rewardText);
			// Frames count from 1 here: frame 1 when HP is at or under the threshold, frame 2 when
			// it is above.
			int progressionFrame = (this.Data.ThresholdHP >= this.Data.HP) ? 0 : 1;
			mc_Progression.GotoAndStop(progressionFrame + 1);
		}
	}
}
