/*
 * One row of the clan check-in reward table, keyed by the ClanSize column. Setting CheckInTable
 * looks up the game-data table of that name and parses it into its steps at once.
 * ClanCheckInRewardCollection.GetCheckInReward then picks a row by clan size and gathers that
 * row's step rewards.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Engine.TableLoader;
using Game;

namespace Game
{   
    public partial class ClanCheckInReward : GenericElement<int>
    {
        private int clanSize = 0;
        private String checkInTable = "";
        private List<ClanCheckInRewardData> checkInDataTable = null;

        /// <summary>
        /// Rows are keyed by this clan size, which GetCheckInReward compares against the count it
        /// is given.
        /// </summary>
        [ColumnName("ClanSize")]
        public int Id
        {
            set
            {
                clanSize = value;
            }
        }

        public String CheckInTable
        {
            set
            {
                checkInTable = value;
                // The parse runs on every set, so the named table must already be loaded when this
                // row is read; otherwise the row gets no steps.
                checkInDataTable = GetRewardDataTable(value);
            }
        }

        public List<ClanCheckInRewardData> CheckInDataTable
        {
            get
            {
                return checkInDataTable;
            }
            set
            {
                checkInDataTable = value;
            }
        }

        /// <summary>
        /// The steps of the check-in table of that name in the loaded game data, one a row (Step,
        /// Rewards); empty when no loaded data holds the table.
        /// </summary>
        private static List<ClanCheckInRewardData> GetRewardDataTable(String tableName)
        {
            ClanCheckInRewardDataCollection steps = new ClanCheckInRewardDataCollection();
            Database.Table table = String.IsNullOrEmpty(tableName) ? null : Database.FindLoadedTable(tableName);
            if (table != null)
                steps.FillDataWithTable(table);
            return steps.Elements;
        }

        
    }
}
