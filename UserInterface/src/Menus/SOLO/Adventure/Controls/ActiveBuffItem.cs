/*
 * One row of the active-buff list. Init fills the buff name, a percentage description for three
 * boost types, and a countdown to the expiry based on server time. The text and timer children
 * must already be assigned, since Init uses them directly.
 */
using System;
using Ixtarex.Engine.UI.Flash.Display;


using Game;
using UserInterface.Bridges;
using UserInterface.Managers;
using UserInterface.Components;

namespace UserInterface.Menus.SOLO.Adventure.Controls
{
	class ActiveBuffItem : Sprite
	{    
		private TextBase tf_name;
		private TextBase tf_desc;
		private TextBase tf_endLabel;
		private TimerText mc_timer;

		public ActiveBuffItem()
		{}

		internal void Init(Game.PlayerStats.Type type, DateTime expiration, int percent)
		{
			// buff name
			var buffName = LocalizationManager.GetString((type == PlayerStats.Type.SoftCurrencyBoost) ? ConstantsLoc.CURRENCY_DOUBLED : ((type == PlayerStats.Type.XPBoost) ? ConstantsLoc.XP_DOUBLED : ConstantsLoc.DROP_DOUBLED));
			tf_name.SetText(buffName, true);

			// x% xp bonus
			if(type == PlayerStats.Type.SoftCurrencyBoost || type == PlayerStats.Type.XPBoost || type == PlayerStats.Type.DropRateBoost)
			{
				// The same three-way choice as the name: any type other than the first two uses
				// the drop-rate key. "<percent>" becomes the number, so 50 gives "50".
				var buffDesc = LocalizationManager.GetString((type == PlayerStats.Type.SoftCurrencyBoost) ? ConstantsLoc.CURRENCY_BONUS : ((type == PlayerStats.Type.XPBoost) ? ConstantsLoc.XP_BONUS : ConstantsLoc.DROP_BONUS)).Replace("<percent>", percent.ToString());
				tf_desc.SetText(buffDesc, true);

				tf_desc.Visible = true;
			}

			// buff timer
			TimeSpan timeLeft = expiration - Ixtarex.Engine.GameApplication.Instance.ServerTime;

			// Seconds are shown only when 300 or fewer remain, decided once here: 250 s left shows
			// them, 400 s does not.
			mc_timer.UsableTime = timeLeft.TotalSeconds;
			mc_timer.ShowDays = true;
			mc_timer.ShowHours = true;
			mc_timer.ShowMinutes = true;
			mc_timer.ShowSeconds = (mc_timer.UsableTime <= 300);      
			mc_timer.UpdateContent();

			// time left label
			var endLabel = LocalizationManager.GetString(ConstantsLoc.ENDS_LABEL) + ":";
			tf_endLabel.SetText(endLabel, true);

			// When the timer ends, only the description and the label are hidden.
			mc_timer.OnFinishCallback = (timer) => {
				tf_desc.Visible = false;
				tf_endLabel.Visible = false;
			};
		}
	}
}
