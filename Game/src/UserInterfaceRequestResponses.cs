using Ixtarex.OnlinePlatform;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
    public class DebugGiveFusionMaterialsResponse : UserInterfaceRequestResponse
    {
        /// <summary>
        /// This stays null until assigned, so readers may see null as well as an empty list.
        /// </summary>
        public List<int> HeroUIDs;

        public enum DebugGiveFusionMaterialsStatus
        {
            Ok,
            AlreadyHaveAllMaterials,
            Error
        }

        public DebugGiveFusionMaterialsStatus SubStatus;

        /// <summary>
        /// Ok carries the unique ids of the heroes given; the others are failures.
        /// </summary>
        public DebugGiveFusionMaterialsResponse(DebugGiveFusionMaterialsStatus status, List<int> heroUIDs)
        {
            SubStatus = status;
            Status = status == DebugGiveFusionMaterialsStatus.Ok ? RequestStatus.Success : RequestStatus.Failure;
            HeroUIDs = heroUIDs;
        }
    }

    public class FusionUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        public HeroReward Reward;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FusionUserInterfaceRequestResponse()
        {
        }

        public enum FusionStatus
        {
            Ok,
            Error
        }

        /// <summary>
        /// The unique ids of the heroes the fusion used up (null when it failed).
        /// </summary>
        public List<int> MaterialUniqueIds;

        public FusionUserInterfaceRequestResponse(FusionStatus status)
        {
            Status = status == FusionStatus.Ok ? RequestStatus.Success : RequestStatus.Failure;
        }

        /// <summary>
        /// The fusion's outcome: the materials used up and the hero reward it gave.
        /// </summary>
        public FusionUserInterfaceRequestResponse(FusionStatus status, List<int> materialUniqueIds, HeroReward reward) : this(status)
        {
            MaterialUniqueIds = materialUniqueIds;
            Reward = reward;
        }

        /// <summary>
        /// This is write-only from outside, and the status keeps the enum default until assigned.
        /// </summary>
        public FusionResultStatus SubStatus
        {
            get { return _subStatus; } set
            {
                this._subStatus = value;
            }
        }

        private FusionResultStatus _subStatus;
    }
}
