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
            set
            {
            }
        }

        public List<string> Description
        {
            set
            {
            }
        }

        public string Reward
        {
            set
            {
            }
        }

        public int Amount
        {
            set
            {
            }
        }
    }
}
