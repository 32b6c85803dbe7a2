using Ixtarex.Engine;

namespace Game {
    public class AdsReplacementResponse : UserInterfaceRequestResponse {
        private ReceivedStatus subStatus = ReceivedStatus.None;

        /// <summary>
        /// Both setters are write-only, so these values can only be read inside this class.
        /// </summary>
        public ReceivedStatus SubStatus {
            set {
                subStatus = value;
            }
        }
        
        /// <summary>
        /// The result of the checks made before the feature runs ("success", "market_not_available",
        /// "item_cost_fail").
        /// </summary>
        public string preFeatureResult;

        private LevelRewardData receivedRewardValue;

        public LevelRewardData receivedReward {
            set {
                receivedRewardValue = value;
            }
        }
        

        public enum ReceivedStatus {
            /// <summary>
            /// None (0) is the value subStatus keeps until SubStatus is set.
            /// </summary>
            None            = 0,
            RewardReceived  = 1,
            RewardNotReceived  = 2,
        };
    }
} // namespace Game
