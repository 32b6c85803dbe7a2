/*
 * Displays one hero's row in a battle stat report: damage and healing bars, the player name and an
 * optional background. Init builds a ChampionReport from the raw numbers and assigns it before the
 * maxima. That order matters because the MaxDamage and MaxHeal setters read the stored report to
 * scale each bar against the team's best value. Assigning ChampionReport stores the report and
 * calls ShowReport, and UpdateDisplay redraws only once a report is held.
 */
using System.Collections.Generic;

using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;


using UserInterface.Bridges.PlayerProfile.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Managers;
using static Game.BattleReportComponent;

namespace UserInterface.Menus.ActionResult.Controls
{
	internal class StatReportListItem : Sprite, IFastAccess
	{
		#region Public Properties

		// ==============================
		// PUBLIC PROPERTIES
		// ==============================

		public ChampionVO ChampionVO
		{
			set
			{
				UpdateDisplay();
			}
		}

		/// <summary>
		/// The report is stored before ShowReport runs, and the MaxDamage and MaxHeal setters read
		/// it later, so a report must be assigned before either maximum is set.
		/// </summary>
		public ChampionReport ChampionReport
		{
			set
			{
				_championReport = value;
				ShowReport();
			}
		}

		public float MaxDamage
		{
			set
			{
				// Passes this hero's stored damage as the current value and the assigned maximum
				// as the total for the bar.
				cmp_damage.SetModifiedTotal(_championReport.Damage, value);
			}
		}

		public float MaxHeal
		{
			set
			{
				// Same scheme as the damage bar, using the stored heal amount against the given
				// maximum heal.
				cmp_heal.SetModifiedTotal(_championReport.Heal, value);
			}
		}

		public bool ShowBackground
		{
			set
			{
				mc_background.Visible = value;
			}
		}

		public string PlayerName
		{
			set
			{
				tf_playerName.Text = value;
			}
		}

		#endregion


		#region Private Variables

		// ==============================
		// PRIVATE VARIABLES
		// ==============================

		private ChampionReport _championReport;

		private float BUFF_ITEM_POSITION_X;

		private float DEBUFF_ITEM_POSITION_X;

		private UserInterface.Components.ProgressBar cmp_damage;

		private UserInterface.Components.ProgressBar cmp_heal;

		private Ixtarex.Engine.UI.Flash.Display.Sprite mc_background;

		private UserInterface.Components.TextBase tf_playerName;

		#endregion


		#region Constructor

		// ==============================
		// CONSTRUCTOR
		// ==============================

		public StatReportListItem ()
		{
			
		}

		/// <summary>
		/// Fills the row for one hero of the report: its damage and healing against the team's best,
		/// and the damage it took.
		/// </summary>
		public void Init(string heroId, int stars, float damage, float maxDamage, float heal, float maxHeal, float damageTaken)
		{
			// Maps the arguments onto the report fields, with damageTaken going into DmgReceived;
			// assigning through the property also triggers ShowReport.
			ChampionReport = new ChampionReport { Damage = damage, Heal = heal, DmgReceived = damageTaken };
			// Must follow the report assignment above, since this setter dereferences
			// _championReport.
			MaxDamage = maxDamage;
			MaxHeal = maxHeal;
		}

		#endregion


		#region Private Methods

		// ==============================
		// PRIVATE METHODS
		// ==============================

		private void buffCreateItemHandler(object sender, ListViewItemEventArgs e)
		{
			
		}

		private void debuffCreateItemHandler(object sender, ListViewItemEventArgs e)
		{
			
		}

		private void ShowReport()
		{
			
		}

		/// <summary>
		/// Redraws the row from the report it holds.
		/// </summary>
		private void UpdateDisplay()
		{
			// Without a report there is nothing to draw, so the redraw is skipped rather than
			// working from a null report.
			if (_championReport != null)
				ShowReport();
		}

		#endregion


		#region FastAccessMaps


		/// <summary>
		/// Static, so one map is shared by every row instance.
		/// </summary>
		private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
		{
		}

		#endregion
	}
}
