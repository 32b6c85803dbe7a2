/*
 * A user-interface request response that also carries the unlocked outfit reward and a write-only
 * sub-status.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
    public class OutfitUnlockUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        public OutfitReward Reward;
        OutfitUnlockResultStatus _subStatus;
        public OutfitUnlockResultStatus SubStatus
        {
            set { _subStatus = value; }
        }
    }
}
