using System.Collections.Generic;

namespace Game
{
    public class AdsGuild
    {
        private string title;

        /// <summary>
        /// The description is a list of strings while the title is one; reward and amount are
        /// separate fields.
        /// </summary>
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
    }
}
