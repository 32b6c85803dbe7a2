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
    }

    public class FusionUserInterfaceRequestResponse : UserInterfaceRequestResponse
    {
        public HeroReward Reward;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public FusionUserInterfaceRequestResponse()
        {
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
