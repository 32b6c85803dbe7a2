/*
 * Response to an elixir-combination request that adds a sub-status and a currency reward to the
 * base user-interface response; both can only be set.
 */
using Ixtarex.Engine;
using Newtonsoft.Json;

namespace Game
{
    public class ElixirCombinationResponse : UserInterfaceRequestResponse
    {
        private ElixirCombinationStatus subStatus;
        private CurrencyReward reward;

        public ElixirCombinationResponse() : base()
        {
        }

        public ElixirCombinationStatus SubStatus { set { this.subStatus = value; } }
        public CurrencyReward Reward { set { this.reward = value; } }
    }
}
