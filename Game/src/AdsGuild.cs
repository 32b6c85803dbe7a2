/*
 * Holds one guild ad (a title, a reward name, an amount and description lines), built by Parse
 * from a table row: the title comes from column 0 and the rest from splitting the given cell on
 * ':'.
 */
using System.Collections.Generic;

namespace Game
{
    public class AdsGuild
    {
        private string title;

        private List<string> description;

        private string reward;

        private int amount;

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public List<string> Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Reward
        {
            get { return reward; }
            set { reward = value; }
        }

        public int Amount
        {
            get { return amount; }
            set { amount = value; }
        }

        /// <summary>
        /// The guild ad at this cell of the AdsGuild table: the row's title in its first column, the
        /// cell reading "reward:amount" followed by the description lines, ':'-separated.
        /// </summary>
        public static AdsGuild Parse(Ixtarex.Engine.Database.Table table, int row, int column)
        {
            // For a cell "gold:50:Join:Now" the parts are gold, 50, Join and Now, giving Reward
            // gold, Amount 50 and two description lines.
            string[] parts = Ixtarex.Engine.DatabaseCellExtensions.ToValue<string>(table[row, column]).Split(':');
            AdsGuild adsGuild = new AdsGuild();
            adsGuild.Title = Ixtarex.Engine.DatabaseCellExtensions.ToValue<string>(table[row, 0]);
            adsGuild.Reward = parts[0];
            // A missing amount reads as 0. A non-numeric one makes int.Parse throw.
            adsGuild.Amount = parts.Length > 1 ? int.Parse(parts[1], System.Globalization.CultureInfo.InvariantCulture) : 0;
            // Fewer than three parts give an empty list, so Description is never null after Parse.
            adsGuild.Description = new List<string>(parts.Length > 2 ? parts[2..] : new string[0]);
            return adsGuild;
        }
    }
}
