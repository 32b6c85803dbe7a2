/*
 * Request failure for a banned user, carrying the ban details and taking its Reason from the ban's
 * TextId.
 */
using System.Runtime.CompilerServices;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
 
namespace Ixtarex.OnlinePlatform
{
    public class UserBannedException : OnlineRequestFailedException
    {
        public BannedFrom BanInfo { get; [MethodImpl(MethodImplOptions.NoInlining)] protected set; }

        public UserBannedException(BannedFrom banInfo)
        {
            BanInfo = banInfo;
            Reason = banInfo.TextId;
        }
    }
}
