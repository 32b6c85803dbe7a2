/*
 * Represents one reward line on a victory screen: a currency icon, its amount, and a weekly limit
 * text exposed to the owner. Init stores the RewardVO, sends its Id to the icon, and passes its
 * Amount through CurrencyValue. That setter keeps the number and rewrites the amount text.
 * HandlePopUp later hands the stored reward to the player profile bridge to show its details, so
 * Init must run first.
 */
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;

using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;

namespace UserInterface.Menus.ActionResult.Controls
{
	public class VictoryRewardItem : Sprite, IFastAccess
	{
		#region Public Properties

		// ==============================
		// PUBLIC PROPERTIES
		// ==============================

		public string CurrencyIcon
		{
			set
			{
				mc_currencyIcon.Currency = value;
			}
		}

		public int CurrencyValue
		{
			set
			{
				// The number is kept so the amount text can be rebuilt from it; this setter is the
				// only caller of DisplayCurrencyValue.
				_currencyValue = value;
				DisplayCurrencyValue();
			}
		}

		/// <summary>
		/// Exposes the text field itself so the owning screen can set or hide the weekly limit text
		/// directly.
		/// </summary>
		public TextBase WeeklyLimitTF
		{
			get
			{
				return tf_weeklyLimit;
			}
		}

		#endregion


		#region Private Variables

		// ==============================
		// PRIVATE VARIABLES
		// ==============================

		private int _currencyValue;

		private UserInterface.Bridges.PlayerProfile.VO.RewardVO _reward;

		private UserInterface.Controls.CommonMisc.CurrencyIcon mc_currencyIcon;

		private Sprite mc_background;

		private TextBase tf_currencyAmount;

		private TextBase tf_weeklyLimit;

		#endregion

		#region Constructor

		// ==============================
		// CONSTRUCTOR
		// ==============================

		public VictoryRewardItem ()
		{
			
		}

		#endregion


		#region Private Methods

		// ==============================
		// PRIVATE METHODS
		// ==============================

		private void DisplayCurrencyValue ()
		{
			// Plain integer formatting, so for example 1500 shows as 1500, with no grouping or
			// currency sign.
			tf_currencyAmount.Text = _currencyValue.ToString();
		}

		#endregion


		#region Public Methods

		// ==============================
		// PUBLIC METHODS
		// ==============================

		/// <summary>
		/// The reward the line shows: its currency's icon and its amount.
		/// </summary>
		public void Init(UserInterface.Bridges.PlayerProfile.VO.RewardVO reward)
		{
			_reward = reward;
			// The reward's Id serves as the currency key for the icon.
			CurrencyIcon = reward.Id;
			CurrencyValue = reward.Amount;
		}

		/// <summary>
		/// The reward's details show.
		/// </summary>
		public void HandlePopUp()
		{
			// The null-conditional skips the call when no bridge instance exists; _reward is
			// whatever Init last stored, or null if Init never ran.
			UserInterface.Bridges.PlayerProfile.PlayerProfileBridge.Instance?.ShowRewardDetails(_reward);
		}

		public void MultiplyValue( float incentivizedMultiplier )
		{
			
		}

		public void DisplayCoopWeeklyLimit(int currentAmount, int maxAmount)
		{
			
		}

		#endregion 
		
		
		#region FastAccessMaps


		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		#endregion
	}
}
